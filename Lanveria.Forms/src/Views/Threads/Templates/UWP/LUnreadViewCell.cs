/*
 * Builds the UWP ViewCell for an unread-messages marker: a single centred label with 5 units of
 * padding, no rotation and no commands.
 */
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Effects;

namespace Lanveria.Forms.Views.Threads.Templates.UWP
{
    public class LUnreadViewCell : ViewCell
    {
        public LUnreadViewCell()
        {
            var view = new Label { HorizontalTextAlignment = TextAlignment.Center, Padding = new Thickness(5) };
            // Only MessageText is bound, and no touch effect is attached, so tapping the marker
            // runs nothing.
            view.SetBinding(Label.TextProperty, "MessageText");
            View = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(LUnreadViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
