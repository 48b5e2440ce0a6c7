/*
 * Builds the UWP list cell for a button that asks for earlier messages. It is a ViewCell that
 * fills View and, unlike the ContentView version, is not rotated.
 */
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Effects;

namespace Lanveria.Forms.Views.Threads.Templates.UWP
{
    public class LLoadMoreMessagesViewCell : ViewCell
    {
        public LLoadMoreMessagesViewCell()
        {
            var view = new Button { Text = "Load earlier messages" };
            // The button runs the bound item's own Command and passes that item as the parameter.
            view.SetBinding(Button.CommandProperty, "Command");
            view.SetBinding(Button.CommandParameterProperty, ".");
            View = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(LLoadMoreMessagesViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
