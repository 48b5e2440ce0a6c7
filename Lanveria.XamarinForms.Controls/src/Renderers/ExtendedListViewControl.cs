using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    public class ExtendedListViewControl : ListView
    {
    }
}
