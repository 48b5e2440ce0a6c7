/*
 * Collects string keys as constants so every piece of code that uses one of these keys spells it
 * the same way.
 */
namespace Lanveria.Forms.Controls.Helpers { 
    /// <summary>
    /// Each value is the constant's name in lower case, except HideCareNavBar, whose value keeps
    /// its inner capitals.
    /// </summary>
    public static class MessageCenterTopics
    {
        public const string MessageFilterSelected = "messagefilterselected";
        public const string CareFilterSelected = "carefilterselected";
        public const string RemoveFilterSelected = "removefilterselected";
        public const string ProfileFilterSelected = "profilefilterselected";
        public const string PrivateMessageFilterSelected = "privatemessagefilterselected";
        public const string RemoveCareFilter = "removecarefilter";
        public const string CareTabSelected = "caretabselected";
        public const string HideCareNavBar = "hideCareNavBar";
        public const string SelectedParticipants = "selectedparticipants";
        public const string URLInfoReceived = "urlinforeceived";
        public const string SelectedForwardMessageThreads = "selectedforwardmessagethreads";
        public const string SelectedForm = "selectedform";
        public const string SelectedChecklist = "selectedchecklist";
        public const string SetPinLogin = "setpinlogin";
        public const string HideiOSKeyboard = "hideioskeyboard";
        public const string SelectedCareSpace = "selectedcarespace";
        public const string UserProfileImageUpdated = "userprofileimageupdated";
    }
}
