/*
 * Code-behind for a page that loads its compiled XAML layout, then binds it to a view model built
 * from the supplied menu items and title.
 */
namespace Lanveria.Forms.Views.Shared
{
    using System.Collections.Generic;

    using Lanveria.Forms.Controls.Framework;
    using Lanveria.Forms.Models.Shared;
    using Lanveria.Forms.ViewModels.Shared;

    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SlideUpMenuView : BaseContentPage<SlideUpMenuViewModel>
    {
        public SlideUpMenuView(List<SlideUpMenuModel> menuItems, string Title = "Group Member")
        {
            this.InitializeComponent();

            // The title falls back to "Group Member" when the caller passes none.
            this.BindingContext = new SlideUpMenuViewModel(menuItems, Title);
        }
    }
}
