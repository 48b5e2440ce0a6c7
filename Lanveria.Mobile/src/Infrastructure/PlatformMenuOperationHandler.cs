/*
 * Declares menu and dialog operations for an implementing class to provide.
 */
using System;


namespace Lanveria.Mobile.Infrastructure
{
    public interface PlatformMenuOperationHandler
    {
        void Invite();
        void ViewProfile();
        void Preferences();
        void ShowDialog(String header, String message);
        /// <summary>
        /// All three callbacks default to null when omitted; the button labels default to the given
        /// text.
        /// </summary>
        void ShowConfirmationDialogWithDontShowAgain(string heading, 
            string message, 
            Action onYes = null,
            Action onNo = null, 
            Action onDontShow = null,
            string yesText = "Yes, I'm Sure", 
            string noText = "Cancel");
        void Reregister();
    }
}
