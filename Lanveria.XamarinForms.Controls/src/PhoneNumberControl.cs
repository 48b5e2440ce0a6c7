/*
 * Builds a two-column grid of a country-code label and a telephone-keyboard entry and passes the
 * grid to FieldControl as its field. CountryCode feeds the label one-way, while Text, return type
 * and return command are bound onto the entry. A tap recognizer on the control itself takes its
 * command from the binding context.
 */
using System.Windows.Input;
using Lanveria.XamarinForms.Controls.Renderers;
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    /// <summary>
    /// The country dialing code in front of the national number; a tap on the control (its caption
    /// or code) runs the page's CountryCodeCommand, where the code is chosen.
    /// </summary>
    public class PhoneNumberControl : FieldControl
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(PhoneNumberControl), null, BindingMode.TwoWay);

        public static readonly BindableProperty CountryCodeProperty =
            BindableProperty.Create(nameof(CountryCode), typeof(string), typeof(PhoneNumberControl), null);

        public static readonly BindableProperty ReturnTypeProperty =
            BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(PhoneNumberControl), ReturnType.Default);

        public static readonly BindableProperty ReturnCommandProperty =
            BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(PhoneNumberControl), null);

        private readonly ExtendedEntryControl _entry;

        /// <summary>
        /// Both views are made here so the grid can go to the base constructor while the entry is
        /// kept; the telephone keyboard is fixed, with no property to change it.
        /// </summary>
        public PhoneNumberControl() : this(new Grid { ColumnSpacing = 5 }, new ExtendedEntryControl { Keyboard = Keyboard.Telephone })
        {
        }

        private PhoneNumberControl(Grid grid, ExtendedEntryControl entry) : base(grid)
        {
            _entry = entry;

            var countryCodeLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            countryCodeLabel.SetDynamicResource(Label.TextColorProperty, Colors.TextColor);
            // Display only; the label never writes back to CountryCode.
            countryCodeLabel.SetBinding(Label.TextProperty, new Binding(nameof(CountryCode), source: this));

            _entry.SetDynamicResource(Entry.TextColorProperty, Colors.TextColor);
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            _entry.SetBinding(Entry.ReturnTypeProperty, new Binding(nameof(ReturnType), source: this));
            _entry.SetBinding(Entry.ReturnCommandProperty, new Binding(nameof(ReturnCommand), source: this));

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.Children.Add(countryCodeLabel, 0, 0);
            grid.Children.Add(_entry, 1, 0);

            var countryCodeTap = new TapGestureRecognizer();
            // A path with no source resolves against the BindingContext this control passes down,
            // so CountryCodeCommand comes from the inherited binding context, not from a property
            // of the control.
            countryCodeTap.SetBinding(TapGestureRecognizer.CommandProperty, "CountryCodeCommand");
            // Attached to the control, not the grid, so taps on the caption and code label reach
            // it; while IsEditable is false the grid is input-transparent and entry taps pass
            // through as well.
            GestureRecognizers.Add(countryCodeTap);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string CountryCode
        {
            get { return (string)GetValue(CountryCodeProperty); }
            set { SetValue(CountryCodeProperty, value); }
        }

        public ReturnType ReturnType
        {
            get { return (ReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }

        public ICommand ReturnCommand
        {
            get { return (ICommand)GetValue(ReturnCommandProperty); }
            set { SetValue(ReturnCommandProperty, value); }
        }

        protected override void UpdateEditable()
        {
            base.UpdateEditable();
            // Besides the grid's input transparency from the base, the entry itself becomes
            // read-only.
            _entry.IsReadOnly = !IsEditable;
        }
    }
}
