/*
 * Holds the web API endpoint URLs as string constants, each made by joining one of three private
 * base addresses with a method path. The main base carries the channel, group, patient, image,
 * sync, pin, profile and user setting calls. The form and checklist bases carry their own calls,
 * and ChecklistBaseUrl is a full address of its own. Because these are const, the joined strings
 * are fixed at compile time and copied into each assembly that uses them, so a changed base
 * address needs those callers rebuilt.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public class EndpointAddress
    {
        /// <summary>
        /// This base ends with a slash and every path joined to it starts without one, so each
        /// endpoint has exactly one separator. Dotted paths follow a resource.action shape, while
        /// paths under sync/ fetch lists and details.
        /// </summary>
        private const string BaseAddress = "https://api.clinicalchat.example/api/";

        /// <summary>
        /// The form endpoints are built on this base rather than BaseAddress, so they sit under a
        /// different versioned path on the same host.
        /// </summary>
        private const string FormBaseAddress = "https://api.clinicalchat.example/v1/feedback/legacy/";

        /// <summary>
        /// The checklist endpoints are built on this base, which ends in a slash like the others.
        /// </summary>
        private const string ChecklistBaseAdress = "https://api.clinicalchat.example/v1/checklist/legacy/";

        public const string OpenPrivateMessageChannel = BaseAddress + "channels.open";

        public const string OpenPrivateGroup = BaseAddress + "groups.open";

        public const string OpenPatientGroup = BaseAddress + "patients.open";

        public const string ReOpenPatientGroup = BaseAddress + "patients.reopen";

        public const string GenerateImageUrl = BaseAddress + "images.generate_url";

        public const string RegenerateImageUrl = BaseAddress + "images.regenerate_url";

        public const string GenerateLogUrl = BaseAddress + "log.generate_url";

        public const string JoinPrivateGroup = BaseAddress + "groups.join";

        public const string LeavePrivateGroup = BaseAddress + "groups.leave";

        public const string PromotePrivateGroupAdmin = BaseAddress + "groups.promote_admin";

        public const string DemotePrivateGroupAdmin = BaseAddress + "groups.demote_admin";

        public const string RenamePrivateGroup = BaseAddress + "groups.rename";

        public const string UpdatePrivateGroupTopic = BaseAddress + "groups.set_topic";
        
        public const string RegisterDevice = BaseAddress + "device.register";

        /// <summary>
        /// Two history endpoints exist side by side, and this class does not choose between them.
        /// </summary>
        public const string ChannelHistoryV1 = BaseAddress + "channels.history";

        public const string ChannelHistoryV2 = BaseAddress + "channels.history_stream";

        public const string JoinPatientGroup = BaseAddress + "patients.join";

        public const string LeavePatientGroup = BaseAddress + "patients.leave";

        public const string RenamePatientGroup = BaseAddress + "patients.rename";

        public const string UpdateDetailPatientGroup = BaseAddress + "patients.set_detail";

        public const string EmailInvite = BaseAddress + "email_invite.generate_token";

        public const string SmsInvite = BaseAddress + "sms_invite.generate_token";

        public const string PatientGroupPromoteAdmin = BaseAddress + "patients.promote_admin";

        public const string PatientGroupDemoteAdmin = BaseAddress + "patients.demote_admin";

        public const string ClosePatientGroup = BaseAddress + "patients.close";

        /// <summary>
        /// From here on, the main-base paths put a slash after sync instead of a dot.
        /// </summary>
        public const string ListNetworkUsers = BaseAddress + "sync/network_users";

        public const string GetNetworkUserInfo = BaseAddress + "sync/network_user";

        /// <summary>
        /// Network user info comes in a single-user form and a multi-user form.
        /// </summary>
        public const string GetNetworkUsersInfo = BaseAddress + "sync/network_multi_user";

        public const string ListPrivateGroups = BaseAddress + "sync/private_groups_by_member";

        public const string ListPrivateMessages = BaseAddress + "sync/private_message_groups_by_member";

        public const string ListPatientGroups = BaseAddress + "sync/patient_groups_by_member";

        public const string ListPublicGroups = BaseAddress + "sync/public_groups";

        public const string ListPrivateGroupMembers = BaseAddress + "sync/private_group_members";

        public const string ListPatientGroupMembers = BaseAddress + "sync/patient_group_members";

        /// <summary>
        /// These detail paths differ from the list paths above only in the singular group_by_member
        /// suffix, so swapping one for the other still gives a well-formed URL.
        /// </summary>
        public const string PrivateGroupDetails = BaseAddress + "sync/private_group_by_member";

        public const string PatientGroupDetails = BaseAddress + "sync/patient_group_by_member";

        public const string MutePrivateMessage = BaseAddress + "channels.mute";

        public const string MutePrivateGroup = BaseAddress + "groups.mute";

        public const string MutePatientGroup = BaseAddress + "patients.mute";

        /// <summary>
        /// Each channel kind has its own pin and unpin pair: channels, groups and patients.
        /// </summary>
        public const string PinMediaToPrivateMessage = BaseAddress + "channels.pin";

        public const string UnpinMediaToPrivateMessage = BaseAddress + "channels.unpin";

        public const string PinMediaToPrivateGroup = BaseAddress + "groups.pin";

        public const string UnpinMediaToPrivateGroup = BaseAddress + "groups.unpin";

        public const string PinMediaToPatientGroup = BaseAddress + "patients.pin";

        public const string UnpinMediaToPatientGroup = BaseAddress + "patients.unpin";

        /// <summary>
        /// Pinned media is fetched either for everything or for a single group.
        /// </summary>
        public const string GetPinnedMedia = BaseAddress + "sync/pins";

        public const string GetPinnedMediaForChannel = BaseAddress + "sync/pins_by_group";

        public const string SearchDirectory = BaseAddress + "directory.search";

        public const string UserProfile = BaseAddress + "user_profile.info";

        public const string GenerateUserProfileImageUrl = BaseAddress + "user_profile.generate_image_url";

        public const string UpdateUserProfile = BaseAddress + "user_profile.update";

        public const string UpdateUserProfileImageUrl = BaseAddress + "user_profile.update_image";

        public const string SpecifyNetworkUserOnCall = BaseAddress + "networkuser.on_call";

        public const string MuteSettings = BaseAddress + "user.mute_settings";

        public const string OfflineMode = BaseAddress + "user.offline";

        public const string SetPatientFlag = BaseAddress + "patients.flag_case_priority";

        public const string GetNetworkBranding = BaseAddress + "sync/network_branding_url";

        public const string ExistingPatientCaseSearch = BaseAddress + "patients.search";

        public const string ClearMessageActivity = BaseAddress + "activity.clear";

        //Form
        public const string ListForms = FormBaseAddress + "schema.list";

        /// <summary>
        /// Both form requests issue a form, but from different paths under the form base.
        /// </summary>
        public const string RequestForm = FormBaseAddress + "form.issue";

        public const string RequestFormV2 = FormBaseAddress + "mobile.issue";

        // Checklists

        public const string ListNewChecklists = ChecklistBaseAdress + "checklist.list";

        public const string ListIssuedChecklists = ChecklistBaseAdress + "checklist.list_issued_checklists";

        public const string RequestChecklist = ChecklistBaseAdress + "checklist.issue_checklist";

        public const string OpenIssuedChecklist = ChecklistBaseAdress + "checklist.open_issued_checklist";

        /// <summary>
        /// The token grant call sits on the checklist base with the other checklist calls.
        /// </summary>
        public const string RequestChecklistJWT = ChecklistBaseAdress + "checklist.grant_token";
        /// <summary>
        /// Unlike the other constants, this one is a full address on a separate web host and is not
        /// built from any base constant.
        /// </summary>
        public const string ChecklistBaseUrl    = "https://web.clinicalchat.example/checklist/";
    }
}
