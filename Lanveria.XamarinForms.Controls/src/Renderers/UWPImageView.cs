/*
 * Bare View holding an ImageBytes byte array, null by default; the class itself neither decodes
 * nor checks the bytes.
 */
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    public class UWPImageView : View
    {
        public static readonly BindableProperty ImageBytesProperty =
            BindableProperty.Create(nameof(ImageBytes), typeof(byte[]), typeof(UWPImageView), null);

        public byte[] ImageBytes
        {
            get { return (byte[])GetValue(ImageBytesProperty); }
            set { SetValue(ImageBytesProperty, value); }
        }
    }
}
