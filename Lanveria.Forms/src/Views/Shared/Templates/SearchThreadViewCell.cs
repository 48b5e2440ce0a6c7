/*
 * List cell showing its item's Name in a label padded 10 horizontally and 5 vertically, with a
 * bindable ParentContext property the cell itself does not use.
 */
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Shared.Templates
{
    public class SearchThreadViewCell : ViewCell
    {
        public SearchThreadViewCell()
        {
            var view = new Label { Padding = new Thickness(10, 5) };
            view.SetBinding(Label.TextProperty, "Name");
            View = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(SearchThreadViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
