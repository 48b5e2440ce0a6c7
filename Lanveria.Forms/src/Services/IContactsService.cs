/*
 * Contract for device contacts: loading them with progress events, picking one through a picker,
 * and saving a shared-contact payload as a contact.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ContactSharing;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Forms.Services
{
    public interface IContactsService
    {
        event EventHandler<ContactEventArgs> OnContactLoaded;
        bool IsLoading { get; }
        /// <summary>
        /// The token is nullable and optional, so callers may load contacts without cancellation.
        /// </summary>
        Task<IList<ContactModel>> RetrieveContactsAsync(
            CancellationToken? token = null);
       
        /// <summary>
        /// The two picker variants both take a LoadContactType filter; one returns a
        /// ContactSelectorResult, the other a ContactSharingDetail.
        /// </summary>
        Task<ContactSelectorResult> OpenContactPicker(LoadContactType contactType);
        Task<ContactSharingDetail> OpenContactPickerAndReturn(LoadContactType contactType);
        ContactSharingDetail GetContactSharingDetail(string id);
        void SaveContact(ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent content);
    }
}
