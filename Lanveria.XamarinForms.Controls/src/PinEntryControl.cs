/*
 * Numeric PIN field: it builds an Entry, hands it to the FieldControl base and sets a numeric
 * keyboard, centered text, a 24-point font with 10 spacing between characters and a dynamic text
 * color. Text is bound two-way to the Entry's Text, so typing updates Text and setting Text
 * updates the Entry.
 */
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    public class PinEntryControl : FieldControl
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(PinEntryControl), null, BindingMode.TwoWay);

        private const double PinFontSize = 24.0;
        private const double PinCharacterSpacing = 10.0;

        /// <summary>
        /// Chains to the private constructor so that the same Entry is both given to the base and
        /// configured there.
        /// </summary>
        public PinEntryControl() : this(new Entry())
        {
        }

        private PinEntryControl(Entry entry) : base(entry)
        {
            entry.Keyboard = Keyboard.Numeric;
            entry.HorizontalTextAlignment = TextAlignment.Center;
            entry.FontSize = PinFontSize;
            entry.CharacterSpacing = PinCharacterSpacing;
            // A dynamic resource reference, so the text color follows a TextColor resource that is
            // replaced later, unlike the fixed colors in the Controls styles.
            entry.SetDynamicResource(Entry.TextColorProperty, Colors.TextColor);
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
