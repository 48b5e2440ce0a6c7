/*
 * Wraps an ExtendedEditorControl in the FieldControl layout, binding Text two-way and re-raising
 * the editor's Focused event as OnFocused. IsScrollable switches the editor between a fixed
 * scrolling height and growing with its text. IsSelectable swaps the text colour resource, and
 * UpdateEditable adds read-only to the base input transparency.
 */
using System;
using Lanveria.XamarinForms.Controls.Renderers;
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    public class EditorControl : FieldControl
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EditorControl), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsScrollableProperty =
            BindableProperty.Create(nameof(IsScrollable), typeof(bool), typeof(EditorControl), true, propertyChanged: OnIsScrollableChanged);

        public static readonly BindableProperty IsSelectableProperty =
            BindableProperty.Create(nameof(IsSelectable), typeof(bool), typeof(EditorControl), false, propertyChanged: OnIsSelectableChanged);

        private readonly ExtendedEditorControl _editor;

        /// <summary>
        /// IsScrolling starts true to match IsScrollable's default, because the change handler does
        /// not run for a default value.
        /// </summary>
        public EditorControl() : this(new ExtendedEditorControl { IsScrolling = true })
        {
        }

        private EditorControl(ExtendedEditorControl editor) : base(editor)
        {
            _editor = editor;
            _editor.SetDynamicResource(Editor.TextColorProperty, Colors.TextColor);
            _editor.SetBinding(Editor.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            // Re-raised with this control as sender, so handlers see the EditorControl rather than
            // the inner editor.
            _editor.Focused += (sender, e) => OnFocused?.Invoke(this, e);
        }

        public event EventHandler OnFocused;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// A scrollable editor keeps a fixed height and scrolls; otherwise it grows with its
        /// text.
        /// </summary>
        public bool IsScrollable
        {
            get { return (bool)GetValue(IsScrollableProperty); }
            set { SetValue(IsScrollableProperty, value); }
        }

        public bool IsSelectable
        {
            get { return (bool)GetValue(IsSelectableProperty); }
            set { SetValue(IsSelectableProperty, value); }
        }

        protected override void UpdateEditable()
        {
            base.UpdateEditable();
            // Read-only on top of the base input transparency, so the text cannot be typed into
            // while IsEditable is false.
            _editor.IsReadOnly = !IsEditable;
        }

        private static void OnIsScrollableChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (EditorControl)bindable;
            var isScrollable = (bool)newValue;
            control._editor.IsScrolling = isScrollable;
            // Scrollable means auto-size off; otherwise the editor resizes on each text change.
            control._editor.AutoSize = isScrollable ? EditorAutoSizeOption.Disabled : EditorAutoSizeOption.TextChanges;
        }

        private static void OnIsSelectableChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (EditorControl)bindable;
            // Replaces the colour resource set in the constructor; false restores the normal text
            // colour.
            control._editor.SetDynamicResource(Editor.TextColorProperty, (bool)newValue ? Colors.PrimaryColor : Colors.TextColor);
        }
    }
}
