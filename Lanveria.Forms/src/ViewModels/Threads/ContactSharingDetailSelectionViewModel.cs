/*
 * Lets the user choose which parts of a contact card to share, then hands back a reduced copy. The
 * constructor flattens telephones, emails, addresses, organization, URL and note into one list of
 * selectable rows, each keeping its source detail object. Tapping a row goes through
 * SelectedContactDetails, which flips that row's IsSelected flag and then clears the selection
 * again. DoneCommand builds a new contact from the name fields plus only the selected rows, closes
 * the modal page and passes the result to the callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Domain.ContactSharing;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class ContactSharingDetailSelectionViewModel : BaseViewModel
    {
        /// <summary>
        /// Source contact, read both to build the rows and to copy name fields and selected values
        /// in DoneCommand.
        /// </summary>
        private readonly ContactSharingDetail _contactSharingDetails;
        /// <summary>
        /// Receives the reduced contact after the modal page has closed; a null callback is
        /// skipped.
        /// </summary>
        private readonly Action<ContactSharingDetail> _callback;
        private ContactSharingDetailSelectionModel _selectedContactDetails;

        public ContactSharingDetailSelectionViewModel(ContactSharingDetail contactSharingDetails, Action<ContactSharingDetail> callback)
        {
            _contactSharingDetails = contactSharingDetails;
            _callback = callback;

            // A null Telephones, Emails or Addresses list is treated as empty, so it adds no rows
            // and does not throw.
            var details = new List<ContactSharingDetailSelectionModel>();
            details.AddRange((contactSharingDetails.Telephones ?? new List<ContactSharingDetailTel>())
                .Select(t => new ContactSharingDetailSelectionModel(CSDVMType.Phone, t.Number, t.Type.ToString(), t)));
            details.AddRange((contactSharingDetails.Emails ?? new List<ContactSharingDetailEmail>())
                .Select(e => new ContactSharingDetailSelectionModel(CSDVMType.Email, e.EmailAddress, e.Type.ToString(), e)));
            // Address text keeps only non-blank parts, joined by ", ": Street "1 Main St",
            // Locality "Springfield" and blank others give "1 Main St, Springfield".
            details.AddRange((contactSharingDetails.Addresses ?? new List<ContactSharingDetailAdr>())
                .Select(a => new ContactSharingDetailSelectionModel(CSDVMType.Address,
                    string.Join(", ", new[] { a.PoBox, a.Street, a.Locality, a.Region, a.PostalCode, a.Country }.Where(x => !string.IsNullOrWhiteSpace(x))),
                    a.Type.ToString(), a)));
            // Org, URL and Note rows carry a null detail object, so DoneCommand finds them by Type
            // rather than by detail type; the Org row shows OrganizationalUnit as its second text.
            if (!string.IsNullOrEmpty(contactSharingDetails.Organization))
                details.Add(new ContactSharingDetailSelectionModel(CSDVMType.Org, contactSharingDetails.Organization, contactSharingDetails.OrganizationalUnit, null));
            if (!string.IsNullOrEmpty(contactSharingDetails.URL))
                details.Add(new ContactSharingDetailSelectionModel(CSDVMType.URL, contactSharingDetails.URL, string.Empty, null));
            if (!string.IsNullOrEmpty(contactSharingDetails.Note))
                details.Add(new ContactSharingDetailSelectionModel(CSDVMType.Note, contactSharingDetails.Note, string.Empty, null));

            ContactDetails = new ObservableCollection<ContactSharingDetailSelectionModel>(details);
        }

        public string Title => "Share Contact";

        /// <summary>
        /// Joins only non-blank name parts with spaces: Prefix "Dr", FirstName "Ana", LastName
        /// "Lee" give "Dr Ana Lee".
        /// </summary>
        public string FullName => string.Join(" ", new[] { _contactSharingDetails.Prefix, _contactSharingDetails.FirstName, _contactSharingDetails.MiddleName,
            _contactSharingDetails.LastName, _contactSharingDetails.Suffix }.Where(x => !string.IsNullOrWhiteSpace(x)));

        public ObservableCollection<ContactSharingDetailSelectionModel> ContactDetails { get; }

        /// <summary>
        /// A contact with a non-blank name is valid even when no row is selected.
        /// </summary>
        public bool IsValid => !string.IsNullOrWhiteSpace(FullName) || ContactDetails.Any(x => x.IsSelected);

        public ContactSharingDetailSelectionModel SelectedContactDetails
        {
            get => _selectedContactDetails;
            set
            {
                _selectedContactDetails = value;
                OnPropertyChanged(nameof(SelectedContactDetails));

                if (value == null)
                    return;

                // Each tap toggles, so tapping the same row twice leaves it unselected.
                value.IsSelected = !value.IsSelected;
                OnPropertyChanged(nameof(IsValid));
                // Re-enters this setter with null, which raises the change and stops at the null
                // check, leaving the bound selection cleared after every tap.
                SelectedContactDetails = null;
            }
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(async _ =>
        {
            // OfType below picks telephones, emails and addresses by detail type and drops the
            // null details of Org, URL and Note rows; name, nickname and photo are copied whether
            // or not anything is selected.
            var selected = ContactDetails.Where(x => x.IsSelected).ToList();
            var contact = new ContactSharingDetail
            {
                Prefix = _contactSharingDetails.Prefix,
                FirstName = _contactSharingDetails.FirstName,
                MiddleName = _contactSharingDetails.MiddleName,
                LastName = _contactSharingDetails.LastName,
                Suffix = _contactSharingDetails.Suffix,
                NickName = _contactSharingDetails.NickName,
                Photo = _contactSharingDetails.Photo,
                Telephones = selected.Select(x => x.Detail).OfType<ContactSharingDetailTel>().ToList(),
                Emails = selected.Select(x => x.Detail).OfType<ContactSharingDetailEmail>().ToList(),
                Addresses = selected.Select(x => x.Detail).OfType<ContactSharingDetailAdr>().ToList(),
                Organization = selected.Any(x => x.Type == CSDVMType.Org) ? _contactSharingDetails.Organization : null,
                OrganizationalUnit = selected.Any(x => x.Type == CSDVMType.Org) ? _contactSharingDetails.OrganizationalUnit : null,
                URL = selected.Any(x => x.Type == CSDVMType.URL) ? _contactSharingDetails.URL : null,
                Note = selected.Any(x => x.Type == CSDVMType.Note) ? _contactSharingDetails.Note : null
            };

            // Closing the modal page comes first, so the callback runs only once this page is
            // gone.
            await NavigationService.NavigateModallyBackAsync();
            _callback?.Invoke(contact);
        });
    }
}
