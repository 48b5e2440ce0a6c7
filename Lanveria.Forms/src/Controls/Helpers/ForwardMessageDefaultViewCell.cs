/*
 * Builds a list row whose whole view is one label bound to the item's ChannelName, padded 10 left
 * and right and 5 top and bottom.
 */
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Helpers
{
    public class ForwardMessageDefaultViewCell : ViewCell
    {
        public ForwardMessageDefaultViewCell()
        {
            var view = new Label { Padding = new Thickness(10, 5) };
            view.SetBinding(Label.TextProperty, "ChannelName");
            View = view;
        }

        /// <summary>
        /// Bindable slot for any object, default null, kept apart from BindingContext.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(ForwardMessageDefaultViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
