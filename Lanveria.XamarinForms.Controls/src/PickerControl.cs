/*
 * Wraps a Picker in the FieldControl layout. ItemsSource and PlaceholderText flow one-way into the
 * picker's items and title, and SelectedItem is bound two-way. The ItemDisplayBinding handler
 * turns a path string into the picker's display binding.
 */
using System.Collections;
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    public class PickerControl : FieldControl
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(PickerControl), null);

        /// <summary>
        /// Two-way so a choice made in the picker reaches SelectedItem and the page binding on it.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PickerControl), null, BindingMode.TwoWay);

        /// <summary>
        /// The property path of the items that is shown for each item.
        /// </summary>
        public static readonly BindableProperty ItemDisplayBindingProperty =
            BindableProperty.Create(nameof(ItemDisplayBinding), typeof(string), typeof(PickerControl), null, propertyChanged: OnItemDisplayBindingChanged);

        private readonly Picker _picker;

        public PickerControl() : this(new Picker())
        {
        }

        /// <summary>
        /// The private constructor lets one Picker instance go both to the base layout and into
        /// _picker.
        /// </summary>
        private PickerControl(Picker picker) : base(picker)
        {
            _picker = picker;
            _picker.SetDynamicResource(Picker.TextColorProperty, Colors.TextColor);
            _picker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(ItemsSource), source: this));
            _picker.SetBinding(Picker.SelectedItemProperty, new Binding(nameof(SelectedItem), BindingMode.TwoWay, source: this));
            // The placeholder serves twice: as the base's caption above the field and as the
            // picker's Title.
            _picker.SetBinding(Picker.TitleProperty, new Binding(nameof(PlaceholderText), source: this));
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string ItemDisplayBinding
        {
            get { return (string)GetValue(ItemDisplayBindingProperty); }
            set { SetValue(ItemDisplayBindingProperty, value); }
        }

        private static void OnItemDisplayBindingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (PickerControl)bindable;
            var path = (string)newValue;
            // A path such as "Name" becomes a binding evaluated on each item; null or empty clears
            // it, so items show their ToString text.
            control._picker.ItemDisplayBinding = string.IsNullOrEmpty(path) ? null : new Binding(path);
        }
    }
}
