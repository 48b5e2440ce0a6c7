/*
 * Same shape as PDFCustomView but a separate type: a bare View whose ContentBytes byte array, null
 * by default, is stored and not read here.
 */
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    public class PdfView : View
    {
        public static readonly BindableProperty ContentBytesProperty =
            BindableProperty.Create(nameof(ContentBytes), typeof(byte[]), typeof(PdfView), null);

        public byte[] ContentBytes
        {
            get { return (byte[])GetValue(ContentBytesProperty); }
            set { SetValue(ContentBytesProperty, value); }
        }
    }
}
