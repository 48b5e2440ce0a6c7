using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Domain.Directory;
using Lanveria.Mobile.Mothership.Domain.Users;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Profile
{
    /// <summary>
    /// A colleague as the directory and search lists show them. Someone in several care spaces is
    /// listed once, with every care space they share added to Carespaces.
    /// </summary>
    public class DirectoryUserModel : BaseModel
    {
        /// <summary>
        /// A directory search result; its contact details show.
        /// </summary>
        public DirectoryUserModel(DirectorySearchListing listing, CarespaceFilterModel carespace)
            : this(listing.UserId, listing.FirstName, listing.LastName, listing.Title, listing.JobTitle, listing.Speciality, carespace)
        {
            EmailAddress = listing.Email;
            PhoneNumber = listing.Mobile;
            ProfileThumbnailUrl = listing.ProfileThumbnailUrl;
            ShowEmailAddress = !string.IsNullOrEmpty(EmailAddress);
            ShowPhoneNumber = !string.IsNullOrEmpty(PhoneNumber);
        }

        /// <summary>
        /// A member of a care space known on this device, without contact details.
        /// </summary>
        public DirectoryUserModel(NetworkUser user, CarespaceFilterModel carespace)
            : this(user.UserId, user.FirstName, user.LastName, user.Title, user.JobTitle, user.Speciality, carespace)
        {
        }

        /// <summary>
        /// A user's profile; the e-mail address and mobile number show only where the user made them
        /// visible.
        /// </summary>
        public DirectoryUserModel(UserProfile profile, string userId, CarespaceFilterModel carespace)
            : this(userId, profile.FirstName, profile.LastName, profile.Title, profile.JobTitle, profile.Speciality, carespace)
        {
            EmailAddress = profile.Email;
            PhoneNumber = profile.Mobile;
            ProfileThumbnailUrl = profile.ProfileThumbnailUrl;
            ShowEmailAddress = profile.EmailVisible && !string.IsNullOrEmpty(EmailAddress);
            ShowPhoneNumber = profile.MobileVisible && !string.IsNullOrEmpty(PhoneNumber);
        }

        private DirectoryUserModel(string userId, string firstName, string lastName, string title, string jobTitle, string speciality, CarespaceFilterModel carespace)
        {
            Id = userId;
            UserId = userId;
            FirstName = firstName;
            LastName = lastName;
            Title = title;
            Role = jobTitle;
            Speciality = speciality;
            Carespaces = new ObservableCollection<CarespaceFilterModel>();
            if (carespace != null)
            {
                Carespaces.Add(carespace);
            }
        }

        public string UserId { get; }

        public string FirstName { get; }

        public string LastName { get; }

        public string Title { get; }

        public string Name => $"{FirstName} {LastName}";

        public string Role { get; }

        public string Speciality { get; }

        public string EmailAddress { get; }

        public string PhoneNumber { get; }

        public bool ShowEmailAddress { get; }

        public bool ShowPhoneNumber { get; }

        public string ProfileThumbnailUrl { get; }

        public ImageSource UserImage => string.IsNullOrEmpty(ProfileThumbnailUrl) ? null : ImageSource.FromUri(new Uri(ProfileThumbnailUrl));

        public ObservableCollection<CarespaceFilterModel> Carespaces { get; }

        public string DisplayCarespaces => string.Join(", ", Carespaces.Select(x => x.Name));

        /// <summary>
        /// Adds a further care space the user belongs to; one already listed is not added again.
        /// </summary>
        public void AddCarespace(CarespaceFilterModel carespace)
        {
            if (Carespaces.Any(x => x.Id == carespace.Id))
            {
                return;
            }
            Carespaces.Add(carespace);
            OnPropertyChanged(nameof(DisplayCarespaces));
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
