/*
 * Button carrying one extra bindable flag, IsLeftAligned, false by default; this class only stores
 * it and aligns nothing itself.
 */
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    public class ExtendedButtonControl : Button
    {
        public static readonly BindableProperty IsLeftAlignedProperty =
            BindableProperty.Create(nameof(IsLeftAligned), typeof(bool), typeof(ExtendedButtonControl), false);

        public bool IsLeftAligned
        {
            get { return (bool)GetValue(IsLeftAlignedProperty); }
            set { SetValue(IsLeftAlignedProperty, value); }
        }
    }
}
