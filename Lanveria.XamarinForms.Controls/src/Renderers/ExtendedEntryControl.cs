/*
 * Entry carrying two bindable flags, IsEmail and WordCapitalize, both false by default; this class
 * only stores them and changes neither the keyboard nor the text itself.
 */
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    public class ExtendedEntryControl : Entry
    {
        public static readonly BindableProperty IsEmailProperty =
            BindableProperty.Create(nameof(IsEmail), typeof(bool), typeof(ExtendedEntryControl), false);

        public static readonly BindableProperty WordCapitalizeProperty =
            BindableProperty.Create(nameof(WordCapitalize), typeof(bool), typeof(ExtendedEntryControl), false);

        public bool IsEmail
        {
            get { return (bool)GetValue(IsEmailProperty); }
            set { SetValue(IsEmailProperty, value); }
        }

        public bool WordCapitalize
        {
            get { return (bool)GetValue(WordCapitalizeProperty); }
            set { SetValue(WordCapitalizeProperty, value); }
        }
    }
}
