/*
 * Builds the list cell for a button that asks for earlier messages, rotated by 180 degrees like
 * the other thread cells.
 */
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Effects;

namespace Lanveria.Forms.Views.Threads.Templates
{
    public class LoadMoreMessagesViewCell : ContentView
    {
        public LoadMoreMessagesViewCell()
        {
            Rotation = 180;
            var view = new Button { Text = "Load earlier messages" };
            // Unlike the message cells, the button runs the Command property of the bound item
            // itself and passes that item as the parameter.
            view.SetBinding(Button.CommandProperty, "Command");
            view.SetBinding(Button.CommandParameterProperty, ".");
            Content = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(LoadMoreMessagesViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
