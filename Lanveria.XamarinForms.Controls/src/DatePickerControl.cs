/*
 * Wraps a DatePicker in the shared field layout and binds its Date two-way to this control's Date,
 * which starts as today.
 */
using System;
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    public class DatePickerControl : FieldControl
    {
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePickerControl), DateTime.Today, BindingMode.TwoWay);

        private const string DateFormat = "dd MMM yyyy";

        /// <summary>
        /// Chaining to the private constructor creates the picker once and hands it both to the
        /// base layout and to the binding setup.
        /// </summary>
        public DatePickerControl() : this(new DatePicker { Format = DateFormat })
        {
        }

        private DatePickerControl(DatePicker datePicker) : base(datePicker)
        {
            datePicker.SetDynamicResource(DatePicker.TextColorProperty, Colors.TextColor);
            datePicker.SetBinding(DatePicker.DateProperty, new Binding(nameof(Date), BindingMode.TwoWay, source: this));
        }

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }
    }
}
