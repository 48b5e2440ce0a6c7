/*
 * Wraps an ExtendedEntryControl in the FieldControl layout and mirrors this control's properties
 * onto it: Text two-way, and keyboard, return type, return command and word capitalisation in the
 * target's default mode. Change handlers map Keyboard onto the entry's IsEmail flag and
 * IsSelectable onto its text colour resource. UpdateEditable adds read-only to the base input
 * transparency.
 */
using System.Windows.Input;
using Lanveria.XamarinForms.Controls.Renderers;
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    public class EntryControl : FieldControl
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EntryControl), null, BindingMode.TwoWay);

        /// <summary>
        /// Read twice: the binding passes the keyboard to the entry, and the change handler sets
        /// IsEmail from it.
        /// </summary>
        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(EntryControl), Keyboard.Default, propertyChanged: OnKeyboardChanged);

        public static readonly BindableProperty ReturnTypeProperty =
            BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(EntryControl), ReturnType.Default);

        public static readonly BindableProperty ReturnCommandProperty =
            BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(EntryControl), null);

        public static readonly BindableProperty WordCapitalizeProperty =
            BindableProperty.Create(nameof(WordCapitalize), typeof(bool), typeof(EntryControl), false);

        public static readonly BindableProperty IsSelectableProperty =
            BindableProperty.Create(nameof(IsSelectable), typeof(bool), typeof(EntryControl), false, propertyChanged: OnIsSelectableChanged);

        private readonly ExtendedEntryControl _entry;

        public EntryControl() : this(new ExtendedEntryControl())
        {
        }

        /// <summary>
        /// The private constructor takes the entry so that the same instance goes to the base
        /// layout and into _entry.
        /// </summary>
        private EntryControl(ExtendedEntryControl entry) : base(entry)
        {
            _entry = entry;
            _entry.SetDynamicResource(Entry.TextColorProperty, Colors.TextColor);
            // Two-way so typed text reaches Text and any page binding on it.
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            _entry.SetBinding(InputView.KeyboardProperty, new Binding(nameof(Keyboard), source: this));
            _entry.SetBinding(Entry.ReturnTypeProperty, new Binding(nameof(ReturnType), source: this));
            _entry.SetBinding(Entry.ReturnCommandProperty, new Binding(nameof(ReturnCommand), source: this));
            // Targets a property that the extended entry defines itself rather than one of
            // Entry's.
            _entry.SetBinding(ExtendedEntryControl.WordCapitalizeProperty, new Binding(nameof(WordCapitalize), source: this));
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Keyboard Keyboard
        {
            get { return (Keyboard)GetValue(KeyboardProperty); }
            set { SetValue(KeyboardProperty, value); }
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

        public bool WordCapitalize
        {
            get { return (bool)GetValue(WordCapitalizeProperty); }
            set { SetValue(WordCapitalizeProperty, value); }
        }

        /// <summary>
        /// A selectable field shows its text in the primary colour to mark it as tappable.
        /// </summary>
        public bool IsSelectable
        {
            get { return (bool)GetValue(IsSelectableProperty); }
            set { SetValue(IsSelectableProperty, value); }
        }

        protected override void UpdateEditable()
        {
            base.UpdateEditable();
            // Besides the base's input transparency, the entry becomes read-only while IsEditable
            // is false.
            _entry.IsReadOnly = !IsEditable;
        }

        private static void OnKeyboardChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (EntryControl)bindable;
            // newValue is typed object, so == compares references and is true only for the
            // instance Keyboard.Email returns. The handler skips the default, so IsEmail keeps the
            // entry's initial value until Keyboard first changes.
            control._entry.IsEmail = newValue == Keyboard.Email;
        }

        private static void OnIsSelectableChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (EntryControl)bindable;
            // Replaces the colour resource set in the constructor; false brings back the normal
            // text colour.
            control._entry.SetDynamicResource(Entry.TextColorProperty, (bool)newValue ? Colors.PrimaryColor : Colors.TextColor);
        }
    }
}
