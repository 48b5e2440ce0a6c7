/*
 * ListView with a method that scrolls to its last item.
 */
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    public class ExtendedListViewControl : ListView
    {
        public void ScrollToBottom()
        {
            // Any IEnumerable source works; a null or empty source, or a null last item, gives
            // null and nothing scrolls.
            var last = (ItemsSource as IEnumerable)?.Cast<object>().LastOrDefault();
            if (last != null)
            {
                ScrollTo(last, ScrollToPosition.End, false);
            }
        }
    }
}
