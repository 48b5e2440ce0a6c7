/*
 * Page for a list of media data models, bound to a view model that also receives the onDone
 * callback, which takes display models, and the useBack flag, false by default.
 */
using System;
using System.Collections.Generic;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.ViewModels.Shared.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiImageInfoView : ContentPage
    {
        public MultiImageInfoView(List<SendMediaDataModel> sendMediaDataModels, Action<List<SendMediaDataDisplayModel>> onDone, bool useBack = false)
        {
            InitializeComponent();
            BindingContext = new MultiImageInfoViewModel(sendMediaDataModels, onDone, useBack);
        }
    }
}
