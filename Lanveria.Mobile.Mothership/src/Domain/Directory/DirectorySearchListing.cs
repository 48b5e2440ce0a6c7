/*
 * View model for one directory search hit, built only from a SearchDirectoryResponseMessage.
 */
namespace Lanveria.Mobile.Mothership.Domain.Directory
{
    public class DirectorySearchListing
    {
        /// <summary>
        /// Copies each field one by one; members inherited from ResponseMessageBase are not carried
        /// over, and a null argument throws on the first access.
        /// </summary>
        public DirectorySearchListing(SearchDirectoryResponseMessage responseMessage)
        {
            UserId = responseMessage.UserId;
            FirstName = responseMessage.FirstName;
            LastName = responseMessage.LastName;
            Title = responseMessage.Title;
            JobTitle = responseMessage.JobTitle;
            Speciality = responseMessage.Speciality;
            ProfileThumbnailUrl = responseMessage.ProfileThumbnailUrl;
            Mobile = responseMessage.Mobile;
            Email = responseMessage.Email;
            OnCall = responseMessage.OnCall;
        }

        public string UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Title { get; set; }

        public string JobTitle { get; set; }

        public string Speciality { get; set; }

        public string ProfileThumbnailUrl { get; set; }

        public string Mobile { get; set; }

        public string Email { get; set; }

        public bool OnCall { get; set; }
    }
}
