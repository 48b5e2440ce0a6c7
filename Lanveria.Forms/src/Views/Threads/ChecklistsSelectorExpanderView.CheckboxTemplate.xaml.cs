/*
 * Builds one row of the create-checklist list: a checkbox bound to the item's IsSelected and Name,
 * placed in a grid and returned as a ViewCell so the loader's method can act as a DataTemplate
 * factory.
 */
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.XamarinForms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
    public partial class ChecklistsSelectorExpanderView : ContentPage
    {
        private sealed partial class ChecklistItemTemplate
        {
            internal object LoadCheckboxDataTemplate()
            {
                var checkbox = new CheckboxControl();
                checkbox.SetBinding(CheckboxControl.IsCheckedProperty, nameof(ChecklistSelectorModel.IsSelected));
                // Disabled, so the box works as a display of the bound IsSelected value rather
                // than as an input of its own.
                checkbox.IsEnabled = false;
                checkbox.SetBinding(CheckboxControl.TextProperty, nameof(ChecklistSelectorModel.Name));

                var grid = new Grid();
                grid.Children.Add(checkbox);

                return new ViewCell { View = grid };
            }
        }
    }
}
