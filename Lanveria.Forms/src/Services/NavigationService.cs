/*
 * Manages the modal stack of the app's current Forms navigation, and closes the topmost popup of
 * the Rg popup plugin. Each method reads the Navigation property on every use, so the stack it
 * acts on is the one belonging to App.MainNavPage on UWP and to App.NavigationRoot elsewhere.
 * Before a pop, most methods dispose the top modal page if it implements IDisposable. The static
 * busyNavigating flag is shared by all callers, and a push that arrives while it is set is skipped
 * rather than queued. When no modal stack is available, back navigation can fall through to
 * StartupNavigationService.GoBackAsync.
 */
namespace Lanveria.Forms.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Lanveria.Forms.Views.Threads;
    using Xamarin.Forms;

    public static class NavigationService
    {
        /// <summary>
        /// Set for as long as ClosePopup awaits the pop, so a second call made in that window
        /// returns without popping anything.
        /// </summary>
        private static bool isClosingPopup;

        /// <summary>
        /// Raised around an awaited push (or the toggle pop) and lowered once it completes; a call
        /// that finds it raised skips its push or pop.
        /// </summary>
        private static bool busyNavigating;

        /// <summary>
        /// The null-conditional access yields null whenever the platform's root page has not been
        /// set.
        /// </summary>
        private static INavigation Navigation
        {
            get
            {
                if (Device.RuntimePlatform == Device.UWP)
                {
                    return App.MainNavPage?.Navigation;
                }
                else
                {
                    return App.NavigationRoot?.Navigation;
                }
            }
        }

        // with animation valid on iOS
        internal static async Task NavigateModallyBackAsync(bool animated = true)
        {
            // On UWP the top modal is popped if one is open; otherwise the regular stack of
            // MainPage is popped instead.
            if (Device.RuntimePlatform == Device.UWP)
            {
                if (Navigation.IsNotNull() && Navigation.ModalStack.Count() > 0)
                {
                    (Navigation.ModalStack.Last() as IDisposable)?.Dispose();
                    await Navigation.PopModalAsync(animated);
                }
                else
                {
                    await StartupNavigationService.GoBackAsync();
                }
            }
            else if (App.NavigationRoot.IsNotNull())
            {
                // Off UWP with a root set, an empty modal stack means nothing is popped and no
                // fallback runs.
                if (Navigation.IsNotNull() && Navigation.ModalStack.Count() > 0)
                {
                    (Navigation.ModalStack.Last() as IDisposable)?.Dispose();
                    await Navigation.PopModalAsync(animated);
                }
            }
            else
            {
                // Reached only off UWP when NavigationRoot is null, where Navigation is null as
                // well, so the regular stack is popped instead.
                await StartupNavigationService.GoBackAsync();
            }
        }

        // with animation valid on iOS
        internal static async Task NavigateModallyBetweenCaseAndThreadAsync(Page page, bool animated = true)
        {
            // The keyboard hide is posted to the main thread and not awaited, so it can run after
            // the navigation below has started.
            if (Device.RuntimePlatform == Device.Android)
            {
                // always hide keyboard when navigating
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IKeyboardService>().HideKeyboard());
            }

            // With no modal open the method does nothing, and in that case page is never pushed.
            if (Navigation.ModalStack.Count() > 0)
            {
                // If a ChatMenuView is anywhere in the stack, the top modal is popped without
                // animation first; that top page need not be the ChatMenuView.
                if (Navigation.ModalStack.Where(x => x.GetType() == typeof(ChatMenuView)).FirstOrDefault().IsNotNull())
                {
                    (Navigation.ModalStack.Last() as IDisposable)?.Dispose();
                    await Navigation.PopModalAsync(false);
                }

                // First is the bottom of the modal stack, not the top; null once the stack is empty.
                Page lastPage = Navigation.ModalStack.FirstOrDefault();

                // Acts as a toggle on the bottom modal's type. For a stack holding one page of
                // type A, passing another A pops the top modal, while passing a B pushes it and
                // leaves two modals. If the ChatMenuView pop emptied the stack, lastPage is null,
                // the types differ, and page is pushed.
                if (lastPage?.GetType() == page.GetType())
                {
                    if (!busyNavigating)
                    {
                        (Navigation.ModalStack.Last() as IDisposable)?.Dispose();
                        busyNavigating = true;
                        await Navigation.PopModalAsync(animated);
                        busyNavigating = false;
                    }
                }
                else
                {
                    if (!busyNavigating)
                    {
                        busyNavigating = true;
                        // ConfigureAwait(false) lets the flag reset after the push run off the UI
                        // thread.
                        await Navigation.PushModalAsync(page, animated).ConfigureAwait(false);
                        busyNavigating = false;
                    }
                }
            }
        }

        // with animation valid on iOS
        internal static async Task NavigateModallyToAsync(Page page, bool animated = true)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // always hide keyboard when navigating
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IKeyboardService>().HideKeyboard());
            }

            if (!busyNavigating)
            {
                busyNavigating = true;
                await Navigation.PushModalAsync(page, animated).ConfigureAwait(false);
                busyNavigating = false;
            }
        }

        // with animation valid on iOS
        internal static async Task NavigateModalToHomeAsync(bool animated = true)
        {
            // Only the final pop is animated: last turns true once a single modal remains. With
            // three modals the pops run false, false, true; with one modal the only pop is
            // unanimated.
            bool last = false;
            if (Device.RuntimePlatform == Device.Android)
            {
                // always hide keyboard when navigating
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IKeyboardService>().HideKeyboard());
            }

            // Empties the whole modal stack and ignores busyNavigating.
            while (Navigation.ModalStack.Count > 0)
            {
                (Navigation.ModalStack.Last() as IDisposable)?.Dispose();
                await Navigation.PopModalAsync(last);
                if (Navigation.ModalStack.Count == 1)
                {
                    last = true;
                }
            }
        }

        // bit of a hack, but use animation off, until we are out of current stack that have multiple pages
        internal static async Task NavigateModallyOffHomeStackAsync(Page newPage, bool animate = true)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // always hide keyboard when navigating
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IKeyboardService>().HideKeyboard());
            }

            // Both branches leave the modal stack empty. Every pop is unanimated, so the only
            // visible transition is the push of newPage.
            if (Navigation.ModalStack.Count > 1)
            {
                while (Navigation.ModalStack.Count > 0)
                {
                    (Navigation.ModalStack.Last() as IDisposable)?.Dispose();
                    await Navigation.PopModalAsync(false);
                }
            }
            else if (Navigation.ModalStack.Count > 0)
            {
                (Navigation.ModalStack.Last() as IDisposable)?.Dispose();
                await Navigation.PopModalAsync(false);
            }

            // If another push is in progress, newPage is skipped and the modal stack is left
            // empty.
            if (!busyNavigating)
            {
                busyNavigating = true;
                await Navigation.PushModalAsync(newPage, animate).ConfigureAwait(false);
                busyNavigating = false;
            }
        }

        // bit of a hack, but use animation off, not sure how to chain switch
        internal static async Task NavigateModallyOffCurrentAsync(Page newPage)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // always hide keyboard when navigating
                Device.BeginInvokeOnMainThread(() => DependencyService.Get<IKeyboardService>().HideKeyboard());
            }

            (Navigation.ModalStack.Last() as IDisposable)?.Dispose();
            // Swaps the top modal for newPage, with an unanimated pop followed by an animated
            // push. At least one modal must be open, because Last() throws
            // InvalidOperationException on an empty sequence.
            await Navigation.PopModalAsync(false);
            if (!busyNavigating)
            {
                busyNavigating = true;
                await Navigation.PushModalAsync(newPage, true).ConfigureAwait(false);
                busyNavigating = false;
            }
        }

        internal static async Task ClosePopup()
        {
            if (!isClosingPopup)
            {
                isClosingPopup = true;
                // Pops only the topmost popup, with animation, and does nothing when the popup
                // stack is empty.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count() > 0)
                {
                    // ConfigureAwait(true) resumes on the captured context, so the flag is cleared
                    // there.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true).ConfigureAwait(true);
                }

                isClosingPopup = false;
            }
        }
    }
}
