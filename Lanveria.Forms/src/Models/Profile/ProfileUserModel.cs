/*
 * Holds a user profile for display and editing, built from a UserProfile. Title, FirstName and
 * LastName read and write through the Name object and notify CombinedName, while
 * ProfileThumbnailUrl and NewProfileImage notify UserImage, which picks the image to show. The
 * mobile number is split into CountryCode and NationalNumber only once, in the constructor; later
 * changes to Mobile do not update them. IsValid is computed on each read, and no setter raises a
 * change event for it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Domain.Directory;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.Forms;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Profile {
    public class ProfileUserModel : BaseModel {
        private string _countryCode;
        private string _nationalNumber;
        public string _profileThumbnailUrl;
        public string _ProfileImageUrl;
        private bool _isEditable;
        private bool _mobileVisible;
        private bool _emailVisible;
        private ImageSource _newProfileImage;
        public string NewProfileImageFileLocation;

        public ProfileUserModel() {
        }

        public ProfileUserModel(UserProfile userProfile) {
            // Name is created before any name setter runs, since Title, FirstName and LastName
            // dereference it; the parameterless constructor leaves it null, so Name must be
            // assigned before those properties are used.
            Name = new NameModel();
            Email = userProfile.Email;
            Title = userProfile.Title;
            JobTitle = userProfile.JobTitle;
            Speciality = userProfile.Speciality;
            FirstName = userProfile.FirstName;
            LastName = userProfile.LastName;
            Mobile = userProfile.Mobile;
            ProfileThumbnailUrl = userProfile.ProfileThumbnailUrl;
            ProfileImageUrl = userProfile.NotUsed_ProfileImageUrl;

            IsOnCall = userProfile.IsOnCall;
            MobileVisible = userProfile.MobileVisible;
            EmailVisible = userProfile.EmailVisible;

            // Mobile is assigned above so the extraction can read it. If ExtractDialingCode
            // throws, both CountryCode and NationalNumber stay null; if only ExtractMobileNumber
            // throws, CountryCode is kept. The error is logged, and every field set above is kept.
            try {
                CountryCode = MobileNumberValidation.ExtractDialingCode(Mobile).DialingCode;
                NationalNumber = MobileNumberValidation.ExtractMobileNumber(Mobile);
            } catch (Exception e) {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Email, JobTitle, Speciality, Mobile and IsOnCall are plain auto-properties that raise no
        /// change events.
        /// </summary>
        public string Email { get; set; }

        public NameModel Name { get; set; }

        public string Title {
            get => Name.Title;
            set {
                Name.Title = value;
                OnPropertyChanged(nameof(Title));
                OnPropertyChanged(nameof(CombinedName));
            }
        }

        public string JobTitle { get; set; }

        public string Speciality { get; set; }

        public string FirstName {
            get => Name.FirstName;
            set {
                Name.FirstName = value;
                OnPropertyChanged(nameof(FirstName));
                OnPropertyChanged(nameof(CombinedName));
            }
        }

        public string LastName {
            get => Name.LastName;
            set {
                Name.LastName = value;
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(CombinedName));
            }
        }
        public string Mobile { get; set; }
        public string CountryCode {
            get => _countryCode;
            set {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
            }
        }
        public string NationalNumber {
            get => _nationalNumber;
            set {
                _nationalNumber = value;
                OnPropertyChanged(nameof(NationalNumber));
            }
        }

        public string ProfileThumbnailUrl {
            get => _profileThumbnailUrl;
            set {
                _profileThumbnailUrl = value;
                OnPropertyChanged(nameof(ProfileThumbnailUrl));
                OnPropertyChanged(nameof(UserImage));
            }
        }
        /// <summary>
        /// Unlike ProfileThumbnailUrl, this setter does not notify UserImage, which never reads
        /// this value.
        /// </summary>
        public string ProfileImageUrl {
            get => _ProfileImageUrl;
            set {
                _ProfileImageUrl = value;
                OnPropertyChanged(nameof(ProfileImageUrl));
            }
        }
        /// <summary>
        /// Joins title, first name and last name with single spaces, skipping empty parts and a
        /// title of exactly "unset"; e.g. Title "unset", FirstName "Ana", LastName "Ruiz" gives
        /// "Ana Ruiz", and all parts empty gives an empty string.
        /// </summary>
        public string CombinedName {
            get {
                var nameParts = new List<string>();
                if (Title.IsNotNullOrEmpty() && Title != "unset") {
                    nameParts.Add(Title);
                }
                if (FirstName.IsNotNullOrEmpty()) {
                    nameParts.Add(FirstName);
                }
                if (LastName.IsNotNullOrEmpty()) {
                    nameParts.Add(LastName);
                }
                return string.Join(" ", nameParts);
            }
        }

        public bool IsOnCall { get; set; }

        /// <summary>
        /// The constructor never sets this, so it starts false.
        /// </summary>
        public bool IsEditable {
            get => _isEditable;
            set {
                _isEditable = value;
                OnPropertyChanged(nameof(IsEditable));
            }
        }
        public bool MobileVisible {
            get => _mobileVisible;
            set {
                _mobileVisible = value;
                OnPropertyChanged(nameof(MobileVisible));
            }
        }
        public bool EmailVisible {
            get => _emailVisible;
            set {
                _emailVisible = value;
                OnPropertyChanged(nameof(EmailVisible));
            }
        }
        public ImageSource NewProfileImage {
            get => _newProfileImage;
            set {
                _newProfileImage = value;
                OnPropertyChanged(nameof(NewProfileImage));
                OnPropertyChanged(nameof(UserImage));
            }
        }

        /// <summary>
        /// Priority: a non-null NewProfileImage that is not IsEmpty; otherwise the embedded
        /// default_user.png from this assembly when ProfileThumbnailUrl is null or empty; otherwise
        /// an image loaded from that URL.
        /// </summary>
        public ImageSource UserImage {
            get {
                if (NewProfileImage.IsNotNull() && !NewProfileImage.IsEmpty) {
                    return NewProfileImage;
                } 
                if (string.IsNullOrEmpty(ProfileThumbnailUrl)) {
                    return ImageSource.FromResource("Lanveria.Forms.Content.Images.default_user.png",
                        Assembly.GetExecutingAssembly());
                }
                
                // new Uri(string) throws UriFormatException for a relative or malformed string, so
                // a non-empty ProfileThumbnailUrl must be an absolute URI.
                return ImageSource.FromUri(new Uri(ProfileThumbnailUrl));
            }
        }

        /// <summary>
        /// Does not validate image fields
        /// </summary>
        public bool IsValid {
            // Requires Email, FirstName, LastName, Mobile and JobTitle to be non-empty; Title,
            // Speciality, CountryCode and NationalNumber are not checked.
            get {
                if (string.IsNullOrEmpty(Email)) {
                    return false;
                }

                if (string.IsNullOrEmpty(FirstName)) {
                    return false;
                }

                if (string.IsNullOrEmpty(LastName)) {
                    return false;
                }

                if (string.IsNullOrEmpty(Mobile)) {
                    return false;
                }

                if (string.IsNullOrEmpty(JobTitle)) {
                    return false;
                }

                return true;
            }
        }

    }

}
