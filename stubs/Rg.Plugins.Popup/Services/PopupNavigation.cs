// Stand-in for Rg.Plugins.Popup's PopupNavigation: one popup stack for the app.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        private static readonly IPopupNavigation _instance = new PopupNavigation();

        private readonly List<PopupPage> _popupStack = new List<PopupPage>();
        private readonly object _lock = new object();

        public static IPopupNavigation Instance => _instance;

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_lock)
                {
                    return _popupStack.ToArray();
                }
            }
        }

        // Puts the page on top of the stack, inside the running application, and tells it it appears.
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_lock)
            {
                _popupStack.Add(page);
            }

            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        // Takes the top page off the stack and tells it it disappears; nothing to do when the stack is empty.
        public Task PopAsync(bool animate = true)
        {
            PopupPage page = null;
            lock (_lock)
            {
                if (_popupStack.Count > 0)
                {
                    page = _popupStack[_popupStack.Count - 1];
                    _popupStack.RemoveAt(_popupStack.Count - 1);
                }
            }

            if (page != null)
            {
                page.SendDisappearing();
                page.Parent = null;
            }

            return Task.CompletedTask;
        }
    }
}
