/*
 * Default list cell that shows its item's ChannelName in a label padded 10 horizontally and 5
 * vertically. It carries a bindable ParentContext property that the cell does not read.
 */
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Shared.Templates.SendMediaChannelSelector
{
    public class SendMediaChannelSelectorDefaultViewCell : ViewCell
    {
        public SendMediaChannelSelectorDefaultViewCell()
        {
            var view = new Label { Padding = new Thickness(10, 5) };
            view.SetBinding(Label.TextProperty, "ChannelName");
            View = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(SendMediaChannelSelectorDefaultViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
