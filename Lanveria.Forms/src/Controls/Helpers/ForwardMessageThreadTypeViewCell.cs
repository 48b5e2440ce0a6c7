/*
 * Builds a list row showing the item's ChannelName in a label padded 10 on the left, centred
 * vertically in a horizontal stack.
 */
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Helpers
{
    public class ForwardMessageThreadTypeViewCell : ViewCell
    {
        public ForwardMessageThreadTypeViewCell()
        {
            var title = new Label { Padding = new Thickness(10, 0, 0, 0), VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, "ChannelName");
            var view = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { title } };
            View = view;
        }

        /// <summary>
        /// Bindable slot for any object, default null; the label binds to BindingContext, not to
        /// this.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(ForwardMessageThreadTypeViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
