/*
 * Builds a list row holding a checkbox whose text is the item's ChannelName and whose tick state
 * follows IsSelected.
 */
using Xamarin.Forms;
using Lanveria.XamarinForms.Controls;

namespace Lanveria.Forms.Controls.Helpers
{
    public class ForwardMessageThreadCell : ViewCell
    {
        public ForwardMessageThreadCell()
        {
            var view = new CheckboxControl();
            // Two-way, so ticking the box writes IsSelected back to the row's item as well as
            // reading it.
            view.SetBinding(CheckboxControl.IsCheckedProperty, "IsSelected", BindingMode.TwoWay);
            view.SetBinding(CheckboxControl.TextProperty, "ChannelName");
            View = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(ForwardMessageThreadCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
