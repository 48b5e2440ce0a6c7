/*
 * Builds the compiled XAML page and binds it to a view model made from the caller's filter screen
 * name, the available carespaces and the currently selected filters.
 */
using Lanveria.Forms.ViewModels.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Lanveria.Forms.Models.Shared;

namespace Lanveria.Forms.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterCarespaceView : ContentPage
    {
        public FilterCarespaceView(string currentFilterScreen, List<CarespaceFilterModel> carespaces, 
            List<CarespaceFilterModel> currentFilters)
        {
            InitializeComponent();

            // The page keeps no copy of these arguments, so any filter state it shows lives in the
            // view model.
            BindingContext = new FilterCarespaceViewModel(currentFilterScreen, carespaces, currentFilters);
        }
    }
}
