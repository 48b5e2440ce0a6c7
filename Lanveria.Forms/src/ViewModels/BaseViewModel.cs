/*
 * Common base for view models, with bindable busy flags, popup helpers, back navigation and
 * font-size tracking. Construction resolves an EventBus, from the argument or from the Ioc
 * container, and subscribes to FontSizeChanged. The handler reloads AppFontSize from Preferences.
 * Dispose removes that subscription, and the disposed flag makes later calls do nothing. The popup
 * helpers push pages onto the Rg.Plugins.Popup stack. Where an answer is needed, they turn the
 * popup's callback into an awaitable Task through a TaskCompletionSource.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Resources.Localization;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Shared.Popup;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.System;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Extensions;
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels
{
    public abstract class BaseViewModel : BaseFontSizes, IDisposable
    {
        /// <summary>
        /// Set once by a constructor and used again in Dispose, which must unsubscribe from the
        /// same bus.
        /// </summary>
        protected readonly EventBus _eventBus;
        
        /// <summary>
        ///     Gets or sets the IsBusy property.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        ///     Gets or sets the IsBusyTitle property.
        /// </summary>
        public string IsBusyTitle
        {
            get { return isBusyTitle; }
            set
            {
                isBusyTitle = value;
                OnPropertyChanged();
            }
        }

        public virtual Task InitializeAsync() => Task.CompletedTask;
        public virtual Task UninitializeAsync() => Task.CompletedTask;

        /// <summary>
        /// A null argument falls back to the container's bus. A call with no arguments binds to the
        /// parameterless constructor below, which does the same.
        /// </summary>
        public BaseViewModel(EventBus eventBus = null)
        {
            _eventBus = eventBus ?? Ioc.Get<EventBus>();
            _eventBus.Subscribe<FontSizeChanged>(Handler);     
        }
        
        public BaseViewModel()
        {
            _eventBus = Ioc.Get<EventBus>();
            _eventBus.Subscribe<FontSizeChanged>(Handler);    
        }

        #region Fields
        private bool isBusy;
        private string isBusyTitle;
        
        #endregion
        
        #region Dispose handling pattern 
        
        protected bool disposed = false;

        /// <summary>
        /// Passes false so the finalizer does not touch the event bus, which is another managed
        /// object.
        /// </summary>
        ~BaseViewModel()
        {
            Dispose(false);
        }
 
        public void Dispose()
        {
            Dispose(true);
 
            // Once Dispose has cleaned up, the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }
 
        /// <summary>
        /// Overrides should call this base method so that the subscription is removed and the flag
        /// is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return; 
 
            if (disposing)
            {
                // The comment lines between this check and the call do not end the if; the
                // Unsubscribe call is its body.
                if (_eventBus.IsNotNull()) 
                    
                // Unsubscribe from event bus...
                    _eventBus.Unsubscribe<FontSizeChanged>(Handler);
            }
 
            disposed = true;
        }
        #endregion
        
        #region Popup helper methods

        /// <summary>
        /// Returns once the popup is pushed. The result source is filled by the callback but never
        /// awaited, so this does not wait for the user to dismiss the popup.
        /// </summary>
        protected static async Task ShowAlertAsync(string title, string message, string button)
        {
            var completionSource = new TaskCompletionSource<bool>();
            var page = new NotificationPopup(
                didConfirm => { completionSource.TrySetResult(didConfirm); },
                title,
                message,
                button);
            await PopupNavigation.Instance.PushAsync(page);
        }

        protected static async Task ShowMessage(string title, string message)
        {
            var completionSource = new TaskCompletionSource<bool>();
            var page = new NotificationPopup(
                didConfirm => { completionSource.TrySetResult(didConfirm); },
                title,
                message,
                "Ok");
            await PopupNavigation.Instance.PushAsync(page);
        }

        /// <summary>
        /// Awaits the push, then waits until ConfirmationPopup calls back. TrySetResult keeps only
        /// the first answer if the callback fires more than once.
        /// </summary>
        protected static async Task<bool> ShowConfirmationAlertAsync(
            string title,
            string message,
            string accept,
            string cancel,
            bool requiredResponse = false)
        {
            var completionSource = new TaskCompletionSource<bool>();
            var page = new ConfirmationPopup(
                didConfirm => { completionSource.TrySetResult(didConfirm); },
                title,
                message,
                accept,
                cancel,
                requiredResponse);
            await PopupNavigation.Instance.PushAsync(page);

            return await completionSource.Task;
        }

        /// <summary>
        /// Same as the overload above, with "Yes" and "No" buttons and requiredResponse left false.
        /// </summary>
        protected static async Task<bool> ShowConfirmationAlertAsync(string title, string message)
        {
            var completionSource = new TaskCompletionSource<bool>();
            var page = new ConfirmationPopup(
                didConfirm => { completionSource.TrySetResult(didConfirm); },
                title,
                message,
                "Yes",
                "No");
            await PopupNavigation.Instance.PushAsync(page);

            return await completionSource.Task;
        }

        /// <summary>
        /// The push Task is not awaited, so this returns at once without waiting for the toast to
        /// show.
        /// </summary>
        protected static void ShowToast(string message)
        {
            var page = new ToastPopup(message, 2000, false, null);
            PopupNavigation.Instance.PushAsync(page);
        }

        /// <summary>
        /// Unlike ShowToast, this passes a callback and awaits the push and then the toast's
        /// answer, so it completes only when the toast calls back.
        /// </summary>
        protected static async Task<bool> ShowConfirmationToast(string message)
        {
            var completionSource = new TaskCompletionSource<bool>();
            var page = new ToastPopup(message,
                0,
                true,
                didConfirm => { completionSource.TrySetResult(didConfirm); });

            await PopupNavigation.Instance.PushAsync(page);

            return await completionSource.Task;
        }
        #endregion

        /// <summary>
        /// On Android the soft keyboard is hidden before the modal page is popped.
        /// </summary>
        public async Task GoBack()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                var keyboardHelper = DependencyService.Get<IKeyboardService>();
                keyboardHelper.HideKeyboard();
            }

            await NavigationService.NavigateModallyBackAsync();
        }

        /// <summary>
        /// Overload that takes navigation data. By default it does nothing and returns an already
        /// completed Task.
        /// </summary>
        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        ///     Displays a not yet implemented alert.
        /// </summary>
        /// <returns>A <see cref="Task" /> representing the asynchronous operation.</returns>
        public async Task ShowNotYetImplementedAlert()
        {
            await ShowAlertAsync("Sorry", "This function has not yet been implemented.", "ok");
        }

        /// <summary>
        ///     Loading screen for view model..
        /// </summary>
        /// <returns>The loading.</returns>
        public async Task ShowLoading(bool loadingMessages = false)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(loadingMessages));
        }

        /// <summary>
        ///     Hides the loading.
        /// </summary>
        /// <returns>The loading.</returns>
        public async Task HideLoading()
        {
            // Any failure while closing the popup is logged and not rethrown, so callers can call
            // this without their own try block.
            try
            {
                await NavigationService.ClosePopup();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
        
        /// <summary>
        /// Runs on each FontSizeChanged event. It reads the stored size under the BaseFontsize
        /// preference key, or 5 when none is stored, and logs any failure.
        /// </summary>
        private void Handler(FontSizeChanged evt)
        {
            try
            {
                AppFontSize = Preferences.Get($"{PreferenceNames.BaseFontsize}", 5d);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Tells the bindings that every property may have changed.
        /// </summary>
        public void OnPropertyChangedAll()
        {
            // Follows the INotifyPropertyChanged rule that an empty property name means all
            // properties, so bound views read every value again.
            OnPropertyChanged(string.Empty);
        }
    }
}
