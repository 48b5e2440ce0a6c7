/*
 * Bare View that stores a byte array in the bindable ContentBytes, null by default; nothing in
 * this class reads or checks the bytes.
 */
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    public class PDFCustomView : View
    {
        public static readonly BindableProperty ContentBytesProperty =
            BindableProperty.Create(nameof(ContentBytes), typeof(byte[]), typeof(PDFCustomView), null);

        public byte[] ContentBytes
        {
            get { return (byte[])GetValue(ContentBytesProperty); }
            set { SetValue(ContentBytesProperty, value); }
        }
    }
}
