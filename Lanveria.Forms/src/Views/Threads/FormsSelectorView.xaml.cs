/*
 * Builds a page whose XAML bindings resolve against a FormsSelectorViewModel made from the
 * caller's list, onDone action and useBack flag.
 */
using System;
using System.Collections.Generic;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.ViewModels.Threads;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormsSelectorView : ContentPage
    {
        FormsSelectorViewModel Model;
        public FormsSelectorView(List<FormsSelectorModel> formslist, Action<FormsSelectorModel> onDone, bool useBack = true)
        {  
            InitializeComponent();
            Model = new FormsSelectorViewModel(formslist, onDone, useBack);
            // BindingContext is set after InitializeComponent, once the XAML elements exist, so
            // their bindings resolve against Model.
            BindingContext = Model;
        }
    }
}
