/*
 * Gives the shared Forms code access to the phone's address book. RetrieveContactsAsync turns
 * every contact into a ContactModel, adds it to the list it returns and raises OnContactLoaded for
 * it as it goes. Both pickers wait for the user to pick one contact. OpenContactPicker flattens it
 * to its first e-mail and first number. OpenContactPickerAndReturn and GetContactSharingDetail
 * build the full ContactSharingDetail through SharingDetail. SaveContact goes the other way and
 * hands a shared contact to the phone's own insert screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ContactSharing;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Essentials;

namespace Lanveria.Forms.Droid.Services
{
    /// <summary>
    /// The phone's address book (through Xamarin.Essentials' Contacts): the list for searching, the
    /// contact picker, and the phone's "add contact" screen for a contact shared in a chat.
    /// </summary>
    public class ContactsService : IContactsService
    {
        /// <summary>
        /// Raised once per contact, in the order the address book returns them, before the full
        /// list is returned, so a listener can show contacts while the load is still running.
        /// </summary>
        public event EventHandler<ContactEventArgs> OnContactLoaded;

        /// <summary>
        /// Set to true for the whole of RetrieveContactsAsync and reset in its finally block, so it
        /// is false again after a failure as well.
        /// </summary>
        public bool IsLoading { get; private set; }

        public async Task<IList<ContactModel>> RetrieveContactsAsync(CancellationToken? token = null)
        {
            IsLoading = true;
            try
            {
                var contacts = new List<ContactModel>();
                // With no token the read cannot be cancelled.
                foreach (var contact in await Contacts.GetAllAsync(token ?? CancellationToken.None))
                {
                    var model = new ContactModel
                    {
                        Name = contact.DisplayName,
                        Emails = contact.Emails.Select(x => x.EmailAddress).ToArray(),
                        PhoneNumbers = contact.Phones.Select(x => x.PhoneNumber).ToArray()
                    };
                    contacts.Add(model);
                    OnContactLoaded?.Invoke(this, new ContactEventArgs(model));
                }
                return contacts;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Any failure, cancellation included, is logged and gives null rather than an
                // empty list, so callers must check for null. Contacts already raised through
                // OnContactLoaded stay raised.
                return null;
            }
            finally
            {
                IsLoading = false;
            }
        }

        public async Task<ContactSelectorResult> OpenContactPicker(LoadContactType contactType)
        {
            var contact = await Contacts.PickContactAsync();
            // A null contact means nothing was picked, and the caller gets null as well.
            if (contact == null)
            {
                return null;
            }
            // The contact type blanks the field that was not asked for. Phone leaves Email null,
            // Email leaves PhoneNumber null, and any other value fills both. Each field takes the
            // first entry, or null when the contact has none; a contact with two numbers yields
            // only the first.
            return new ContactSelectorResult
            {
                ContactId = contact.Id,
                ID = contact.Id,
                Name = contact.DisplayName,
                Email = contactType == LoadContactType.Phone ? null : contact.Emails.FirstOrDefault()?.EmailAddress,
                PhoneNumber = contactType == LoadContactType.Email ? null : contact.Phones.FirstOrDefault()?.PhoneNumber
            };
        }

        public async Task<ContactSharingDetail> OpenContactPickerAndReturn(LoadContactType contactType)
        {
            var contact = await Contacts.PickContactAsync();
            return contact == null ? null : SharingDetail(contact);
        }

        public ContactSharingDetail GetContactSharingDetail(string id)
        {
            // Reads the whole address book on the thread pool and blocks the caller until it is
            // done, only to find one contact. An id with no match gives null.
            var contact = Task.Run(() => Contacts.GetAllAsync()).Result.FirstOrDefault(x => x.Id == id);
            return contact == null ? null : SharingDetail(contact);
        }

        /// <summary>Opens the phone's "add contact" screen filled with the shared contact's name, first number and first e-mail.</summary>
        public void SaveContact(ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent content)
        {
            var intent = new Intent(Intent.ActionInsert);
            intent.SetType(ContactsContract.Contacts.ContentType);
            intent.PutExtra(ContactsContract.Intents.Insert.Name, content.Fullname);
            // The null-conditional chain passes a null extra when the shared contact has no
            // telephone list or an empty one; the e-mail line below does the same.
            intent.PutExtra(ContactsContract.Intents.Insert.Phone, content.Telephones?.FirstOrDefault()?.Number);
            intent.PutExtra(ContactsContract.Intents.Insert.Email, content.Emails?.FirstOrDefault()?.EmailAddress);
            // Needs a current activity to start the insert screen from.
            Platform.CurrentActivity.StartActivity(intent);
        }

        /// <summary>
        /// Keeps every name part separately and all numbers and e-mails, unlike the picker result,
        /// which keeps only the first of each.
        /// </summary>
        private static ContactSharingDetail SharingDetail(Contact contact)
        {
            return new ContactSharingDetail
            {
                Prefix = contact.NamePrefix,
                FirstName = contact.GivenName,
                MiddleName = contact.MiddleName,
                LastName = contact.FamilyName,
                Suffix = contact.NameSuffix,
                Telephones = contact.Phones.Select(x => new ContactSharingDetailTel { Number = x.PhoneNumber }).ToList(),
                Emails = contact.Emails.Select(x => new ContactSharingDetailEmail { EmailAddress = x.EmailAddress }).ToList()
            };
        }
    }
}
