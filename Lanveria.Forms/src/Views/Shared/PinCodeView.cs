/*
 * Wraps a masked numeric entry of at most four characters whose text is bound two ways to PinCode.
 * Digits typed in the entry reach any binding on PinCode, and a value set on PinCode appears in
 * the entry. PinCode starts as an empty string.
 */
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Shared
{
    public class PinCodeView : ContentView
    {
        public static readonly BindableProperty PinCodeProperty =
            BindableProperty.Create(nameof(PinCode), typeof(string), typeof(PinCodeView), string.Empty, BindingMode.TwoWay);

        public PinCodeView()
        {
            var entry = new Entry
            {
                IsPassword = true,
                Keyboard = Keyboard.Numeric,
                MaxLength = 4,
                HorizontalTextAlignment = TextAlignment.Center
            };
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(PinCode), BindingMode.TwoWay, source: this));

            Content = entry;
        }

        public string PinCode
        {
            get { return (string)GetValue(PinCodeProperty); }
            set { SetValue(PinCodeProperty, value); }
        }
    }
}
