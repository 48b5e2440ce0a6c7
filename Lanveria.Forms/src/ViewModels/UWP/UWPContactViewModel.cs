/*
 * Wraps the content of a received contact-sharing message for display, with one flag for each
 * field telling whether it has a value. The photo is decoded from its base64 image data on every
 * read of UserImage.
 */
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.UWP
{
    public class UWPContactViewModel : BaseViewModel
    {
        public UWPContactViewModel(ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent channelContact)
        {
            ChannelContact = channelContact;
        }

        public ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent ChannelContact { get; }

        /// <summary>
        /// With no Photo, null is passed to the helper.
        /// </summary>
        public ImageSource UserImage => ImageSourceHelper.GetIconFromBase64String(ChannelContact.Photo?.ImageData);

        public bool TitleIsNotEmpty => !string.IsNullOrEmpty(ChannelContact.Title);

        public bool FullnameIsNotEmpty => !string.IsNullOrEmpty(ChannelContact.Fullname);

        public bool NickNameIsNotEmpty => !string.IsNullOrEmpty(ChannelContact.NickName);

        public bool BirthDayIsNotEmpty => ChannelContact.BirthDay.HasValue;

        public bool OrganizationIsNotEmpty => !string.IsNullOrEmpty(ChannelContact.Organization);

        public bool NoteIsNotEmpty => !string.IsNullOrEmpty(ChannelContact.Note);

        public bool VersionIsNotEmpty => !string.IsNullOrEmpty(ChannelContact.Version);

        /// <summary>
        /// A null list gives a null count, and comparing null with 0 yields false, so missing and
        /// empty lists both read as empty.
        /// </summary>
        public bool IsNotEmptyTelephones => ChannelContact.Telephones?.Count > 0;

        public bool IsNotEmptyEmails => ChannelContact.Emails?.Count > 0;

        public bool IsNotEmptyAddresses => ChannelContact.Addresses?.Count > 0;

        public bool IsNotEmptySocials => ChannelContact.Socials?.Count > 0;

        /// <summary>
        /// The command does not wait for GoBack to finish; the awaiting happens inside the lambda.
        /// </summary>
        public ICommand BackCommand => new Command(async () => await GoBack());
    }
}
