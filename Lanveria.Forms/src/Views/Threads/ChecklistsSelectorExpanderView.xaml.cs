/*
 * Shows a page for choosing a checklist, with the choice itself handled by a view model. The
 * constructor loads the XAML, hands both lists, the completion callback and the back flag to that
 * view model, and makes it the binding context. Each tapped row goes to the view model, then the
 * selection is cleared so the same row can be chosen again.
 */
using System;
using System.Collections.Generic;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Forms.Models.Threads;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
    /// <summary>
    /// Vue du sélecteur de l'element
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistsSelectorExpanderView : ContentPage
    {
        private ChecklistsSelectorExpanderViewModel ViewModel = null;

        /// <summary>
        /// Constructeur
        /// </summary>
        public ChecklistsSelectorExpanderView(List<ChecklistSelectorModel> newChecklistSelectorList, 
                                              List<ChecklistSelectorModel> issuedChecklistSelectorList,
                                              Action<ChecklistSelectorModel> onDone, bool useBack = true)
        {
            this.InitializeComponent();
            this.ViewModel = new ChecklistsSelectorExpanderViewModel(newChecklistSelectorList, issuedChecklistSelectorList,
                                                                     onDone, useBack);
            this.BindingContext = this.ViewModel;
        }

        /// <summary>
        /// Une fois un element sélectioné
        /// </summary>
        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender.IsNull())
                return;

            var list = ((ListView)sender);
            // Setting SelectedItem to null below raises this handler again with no item, and this
            // check ends that second call.
            if (list.SelectedItem.IsNull())
                return;

            this.ViewModel.OnSelectedChecklist((ChecklistSelectorModel)list.SelectedItem);
            try
            {
                // Any exception while clearing is ignored, because the item has already reached
                // the view model.
                list.SelectedItem = null;
            }
            catch (Exception)
            { }
        }
    }
}
