/*
 * A derived control passes its input view to the constructor, which stacks it between a caption
 * label and a divider line, with an error label at the bottom. Static change handlers keep those
 * parts in step with the bindable properties. The placeholder sets the caption, and ErrorText and
 * HasError together set the error label and divider colour. IsEditable calls the overridable
 * UpdateEditable, and ControlTabIndex goes to the field's TabIndex.
 */
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    /// <summary>
    /// Layout shared by the form fields: the placeholder text as a caption above the field, a
    /// divider line below it and the error text under the line while HasError is set.
    /// </summary>
    public abstract class FieldControl : ContentView
    {
        /// <summary>
        /// The caption stays hidden until a non-empty value arrives, because the handler does not
        /// run for the null default.
        /// </summary>
        public static readonly BindableProperty PlaceholderTextProperty =
            BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(FieldControl), null, propertyChanged: OnPlaceholderTextChanged);

        /// <summary>
        /// Shares its handler with HasError; the handler reads the current values of both, so they
        /// may be set in either order.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(FieldControl), null, propertyChanged: OnErrorChanged);

        public static readonly BindableProperty HasErrorProperty =
            BindableProperty.Create(nameof(HasError), typeof(bool), typeof(FieldControl), false, propertyChanged: OnErrorChanged);

        /// <summary>
        /// The handler skips the default, so UpdateEditable first runs only when IsEditable
        /// changes.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty =
            BindableProperty.Create(nameof(IsEditable), typeof(bool), typeof(FieldControl), true, propertyChanged: OnIsEditableChanged);

        public static readonly BindableProperty ControlTabIndexProperty =
            BindableProperty.Create(nameof(ControlTabIndex), typeof(int), typeof(FieldControl), 0, propertyChanged: OnControlTabIndexChanged);

        private readonly Label _captionLabel;
        private readonly BoxView _divider;
        private readonly Label _errorLabel;
        /// <summary>
        /// The view placed in the stack and given input transparency and tab index; for
        /// PhoneNumberControl it is the grid around the entry.
        /// </summary>
        private readonly View _field;

        protected FieldControl(View field)
        {
            _field = field;

            _captionLabel = new Label { FontSize = FontSizes.Small, IsVisible = false };
            _captionLabel.SetDynamicResource(Label.TextColorProperty, Colors.TextLightColor);

            _divider = new BoxView { HeightRequest = 1 };
            _divider.SetDynamicResource(BackgroundColorProperty, Colors.DividerColor);

            _errorLabel = new Label { FontSize = FontSizes.Small, IsVisible = false };
            _errorLabel.SetDynamicResource(Label.TextColorProperty, Colors.DangerColor);

            // Hidden labels take no space, so a field without placeholder or error shows only the
            // input and its divider.
            Content = new StackLayout
            {
                Spacing = 2,
                Children = { _captionLabel, _field, _divider, _errorLabel }
            };
        }

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

        public bool HasError
        {
            get { return (bool)GetValue(HasErrorProperty); }
            set { SetValue(HasErrorProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public int ControlTabIndex
        {
            get { return (int)GetValue(ControlTabIndexProperty); }
            set { SetValue(ControlTabIndexProperty, value); }
        }

        /// <summary>
        /// A field that cannot be edited lets taps through to the gesture recognizers of the
        /// control.
        /// </summary>
        protected virtual void UpdateEditable()
        {
            // Overrides call this first and then also set their own input read-only.
            _field.InputTransparent = !IsEditable;
        }

        private static void OnPlaceholderTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (FieldControl)bindable;
            control._captionLabel.Text = (string)newValue;
            control._captionLabel.IsVisible = !string.IsNullOrEmpty((string)newValue);
        }

        private static void OnErrorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (FieldControl)bindable;
            control._errorLabel.Text = control.ErrorText;
            // HasError with empty ErrorText still gives the divider the danger colour but shows no
            // message.
            control._errorLabel.IsVisible = control.HasError && !string.IsNullOrEmpty(control.ErrorText);
            control._divider.SetDynamicResource(BackgroundColorProperty, control.HasError ? Colors.DangerColor : Colors.DividerColor);
        }

        private static void OnIsEditableChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((FieldControl)bindable).UpdateEditable();
        }

        private static void OnControlTabIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (FieldControl)bindable;
            // Set on the inner field, not on this wrapper, so the input view itself carries the
            // index.
            control._field.TabIndex = (int)newValue;
        }
    }
}
