/*
 * Backs a search over the phone's contacts. The constructor starts loading them from
 * IContactsService without waiting, so the list starts empty and FilteredContacts is refreshed
 * once loading ends. Each read of FilteredContacts filters the loaded list again against
 * SearchText.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Forms.Models;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Forms.ViewModels.Shared
{
    /// <summary>
    /// The phone's address book, read through the platform's contacts service and filtered by
    /// name, number or e-mail as the user types.
    /// </summary>
    public class SearchPhoneContactsViewModel : BaseViewModel
    {
        private readonly IContactsService _contactsService;
        private IList<ContactModel> _contacts = new List<ContactModel>();

        public SearchPhoneContactsViewModel(IContactsService contactsService)
        {
            _contactsService = contactsService;
            // The task is not awaited, and load failures are logged inside LoadContactsAsync.
            LoadContactsAsync();
        }

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                OnPropertyChanged(nameof(FilteredContacts));
            }
        }

        public ObservableCollection<ContactModel> FilteredContacts
        {
            get
            {
                // Whitespace-only text counts as no search, and the whole list is shown.
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    return new ObservableCollection<ContactModel>(_contacts);
                }
                var search = SearchText.ToLower();
                // Names and e-mails match case-insensitively. Phone numbers are compared as
                // stored, so "0412" must appear in that exact form. Null name or list fields are
                // treated as empty.
                return new ObservableCollection<ContactModel>(_contacts.Where(x =>
                    (x.Name ?? string.Empty).ToLower().Contains(search)
                    || (x.PhoneNumbers ?? new string[0]).Any(n => n.Contains(search))
                    || (x.Emails ?? new string[0]).Any(e => e.ToLower().Contains(search))));
            }
        }

        private async Task LoadContactsAsync()
        {
            if (_contactsService == null)
            {
                return;
            }
            try
            {
                IsBusy = true;
                // A null result is replaced with an empty list so the filter never enumerates
                // null.
                _contacts = await _contactsService.RetrieveContactsAsync() ?? new List<ContactModel>();
                OnPropertyChanged(nameof(FilteredContacts));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
