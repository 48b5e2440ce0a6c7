using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    public class ExtendedEditorControl : Editor
    {
        public static readonly BindableProperty IsScrollingProperty =
            BindableProperty.Create(nameof(IsScrolling), typeof(bool), typeof(ExtendedEditorControl), false);

        public bool IsScrolling
        {
            get { return (bool)GetValue(IsScrollingProperty); }
            set { SetValue(IsScrollingProperty, value); }
        }

        /// <summary>
        /// Closes the on-screen keyboard by taking the focus from the editor.
        /// </summary>
        public void CloseiOSKeyboard()
        {
            Unfocus();
        }
    }
}
