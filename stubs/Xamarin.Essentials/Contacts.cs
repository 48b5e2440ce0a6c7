// Stand-in for Xamarin.Essentials' Contacts: the phone's address book is $HOME/.lanveria/contacts.json (none: empty);
// the picker hands back the contact whose name or id is next in Queued (none queued: the user cancels).
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Contacts
    {
        public static readonly ConcurrentQueue<string> Queued = new ConcurrentQueue<string>();

        private static string FilePath => Path.Combine(PhoneHome.Directory, "contacts.json");

        /// <summary>
        /// This stub ignores the cancellation token, unlike the library's query, which can be
        /// cancelled through it.
        /// </summary>
        public static Task<IEnumerable<Contact>> GetAllAsync(CancellationToken cancellationToken = default)
        {
            if (!File.Exists(FilePath))
            {
                return Task.FromResult(Enumerable.Empty<Contact>());
            }
            using (var stream = File.OpenRead(FilePath))
            {
                return Task.FromResult<IEnumerable<Contact>>((List<Contact>)new DataContractJsonSerializer(typeof(List<Contact>)).ReadObject(stream));
            }
        }

        public static async Task<Contact> PickContactAsync()
        {
            if (!Queued.TryDequeue(out var name))
            {
                return null;
            }
            return (await GetAllAsync()).FirstOrDefault(x => x.Id == name || x.DisplayName == name);
        }
    }

    public class Contact
    {
        public string Id { get; set; }
        public string NamePrefix { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string FamilyName { get; set; }
        public string NameSuffix { get; set; }
        public List<ContactPhone> Phones { get; set; } = new List<ContactPhone>();
        public List<ContactEmail> Emails { get; set; } = new List<ContactEmail>();

        public string DisplayName => string.Join(" ", new[] { NamePrefix, GivenName, MiddleName, FamilyName, NameSuffix }.Where(x => !string.IsNullOrEmpty(x)));
    }

    public class ContactPhone
    {
        public string PhoneNumber { get; set; }
    }

    public class ContactEmail
    {
        public string EmailAddress { get; set; }
    }
}
