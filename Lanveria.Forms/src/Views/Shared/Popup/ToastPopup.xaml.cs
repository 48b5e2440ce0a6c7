/*
 * Shows a popup with a message that either closes itself after a delay or, in confirmation mode,
 * shows yes/no buttons and passes the answer to a caller-supplied callback. The constructor picks
 * the mode: a one-shot timer for a plain toast, or visible buttons for a confirmation.
 */
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared.Popup;
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Popup
{
    public class TelephoneNumbers
    {
        /// <summary>
        /// Afficher le drapeau du pays
        /// </summary>
        public string Flag { get; set; }

        /// <summary>
        /// Afficher le numéro de téléphone select
        /// </summary>
        public string Number { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToastPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        #region Private attributes
        private ToastPopupViewModel _viewModel;
        /// <summary>
        /// Only set in confirmation mode, so a callback passed for a plain toast is never called.
        /// </summary>
        private readonly Action<bool> setResultAction;

        /// <summary>
        /// Only created for a plain toast; its period of -1 makes it fire once after timeInMilSec,
        /// 2000 ms by default.
        /// </summary>
        private Timer _timeoutTimer;
        #endregion

        #region Constructor
        /// <summary>
        /// Popup toast
        /// </summary>
        public ToastPopup(string message, int timeInMilSec = 2000, bool confirmation = false, Action<bool> setResultAction = null)
        {
            InitializeComponent();
            _viewModel = new ToastPopupViewModel();
            BindingContext = _viewModel;

            toastLabel.Text = message;

            // In confirmation mode no timer is started, so the popup stays open until a button is
            // pressed.
            if (confirmation)
            {
                //Popup confirmation (yes or no)
                this.setResultAction = setResultAction;
                buttonGrid.IsVisible = true;
            }
            else
            {
                //Popup not confirmation
                _timeoutTimer = new Timer(OnTimerElapsed, null, timeInMilSec, -1);
            }
        }
        #endregion

        #region OnTimerElapsed
        /// <summary>
        /// The timer is disposed before closing because the single firing is all it is needed for.
        /// </summary>
        private void OnTimerElapsed(object state)
        {
            _timeoutTimer.Dispose();
            NavigationService.ClosePopup();
        }
        #endregion

        #region Buttons
        private async void Yes()
        {
            // The close is awaited first, so the callback runs only after the popup is gone.
            await NavigationService.ClosePopup();
            setResultAction?.Invoke(true);
        }

        private async void No()
        {
            await NavigationService.ClosePopup();
            setResultAction?.Invoke(false);
        }

        private void YesButton_Clicked(object sender, EventArgs e)
        {
            Yes();
        }

        private void NoButton_Clicked(object sender, EventArgs e)
        {
            No();
        }
        #endregion
    }
}
