/*
 * In-app model of a user's profile, filled from separate values or from a
 * UserProfileResponseMessage.
 */
namespace Lanveria.Mobile.Mothership.Domain.Directory
{
    public class UserProfile
    {
        public UserProfile()
        {

        }

        /// <summary>
        /// IsOnCall is not a parameter, so a profile built this way has it false.
        /// </summary>
        public UserProfile(string email, string title, string jobTitle, string speciality, string firstName, string lastName, string mobile, string profileThumbnailUrl, string notUsedProfileImageUrl, bool mobileVisible, bool emailVisible)
        {
            Email = email;
            Title = title;
            JobTitle = jobTitle;
            Speciality = speciality;
            FirstName = firstName;
            LastName = lastName;
            Mobile = mobile;
            ProfileThumbnailUrl = profileThumbnailUrl;
            NotUsed_ProfileImageUrl = notUsedProfileImageUrl;
            MobileVisible = mobileVisible;
            EmailVisible = emailVisible;
        }

        public string Email { get; set; }

        public string Title { get; set; }

        public string JobTitle { get; set; }

        public string Speciality { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Mobile { get; set; }

        public string ProfileThumbnailUrl { get; set; }

        /// <summary>
        /// Receives the response's profile_image URL; ProfileThumbnailUrl holds the thumbnail
        /// separately.
        /// </summary>
        public string NotUsed_ProfileImageUrl { get; set; }

        public bool IsOnCall { get; set; }

        public bool MobileVisible { get; set; }

        public bool EmailVisible { get; set; }

        /// <summary>
        /// Renames while copying: OnCall becomes IsOnCall, the *VisiblePublic flags become
        /// MobileVisible and EmailVisible, and ProfileImageUrl goes to NotUsed_ProfileImageUrl.
        /// </summary>
        public UserProfile(UserProfileResponseMessage response)
        {
            Email = response.Email;
            Title = response.Title;
            JobTitle = response.JobTitle;
            Speciality = response.Speciality;
            FirstName = response.FirstName;
            LastName = response.LastName;
            Mobile = response.Mobile;
            ProfileThumbnailUrl = response.ProfileThumbnailUrl;
            NotUsed_ProfileImageUrl = response.ProfileImageUrl;
            IsOnCall = response.OnCall;
            MobileVisible = response.MobileVisiblePublic;
            EmailVisible = response.EmailVisiblePublic;
        }

        public UserProfile(UserProfile userProfile)
        {
        }
    }
}
