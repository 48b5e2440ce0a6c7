/*
 * Builds the list cell for an unread-messages marker: a single centred label showing the item's
 * MessageText, with no commands attached.
 */
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Effects;

namespace Lanveria.Forms.Views.Threads.Templates
{
    public class UnreadViewCell : ContentView
    {
        public UnreadViewCell()
        {
            // Turned by 180 degrees, the marker reads upright only inside a container that is
            // rotated the same way.
            Rotation = 180;
            var view = new Label { HorizontalTextAlignment = TextAlignment.Center, Padding = new Thickness(5) };
            view.SetBinding(Label.TextProperty, "MessageText");
            Content = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(UnreadViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
