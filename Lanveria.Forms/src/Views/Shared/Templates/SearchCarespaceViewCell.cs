/*
 * List cell that shows its item's Name in a label padded 10 on the left and centred vertically
 * inside a horizontal stack. It also exposes a bindable ParentContext property, which nothing in
 * this cell reads.
 */
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Shared.Templates
{
    public class SearchCarespaceViewCell : ViewCell
    {
        public SearchCarespaceViewCell()
        {
            var title = new Label { Padding = new Thickness(10, 0, 0, 0), VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, "Name");
            var view = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { title } };
            View = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(SearchCarespaceViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
