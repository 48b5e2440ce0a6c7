/*
 * Shows one message and its recipients' delivery states, grouped by state. The constructor loads
 * the recipients of the message by id and resolves each recipient's handle by increment id, giving
 * a null name when no user matches. Reports are grouped by DeliveryStatus, with groups in key
 * order and each group's entries sorted by name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class DeliveryReportViewModel : BaseViewModel
    {
        public DeliveryReportViewModel(MessageModel messageModel, ChannelMessageRecipientRepository channelMessageRecipientRepository,
            NetworkUserRepository networkUserRepository)
        {
            // The single message is wrapped in a collection for list binding.
            Messages = new ObservableCollection<MessageModel> { messageModel };

            // A null recipient list is treated as empty and yields no groups.
            var reports = (channelMessageRecipientRepository.GetRecipientsOfMessage(messageModel.Id) ?? new List<ChannelMessageRecipient>())
                .Select(r => new DeliveryReportModel(r.State, networkUserRepository.GetByIncrementId(r.NetworkUserIncrementId)?.Handle, r.TimeEffected))
                .ToList();

            // Groups are sorted by the status value itself; the key's ToString is used only as the
            // group title.
            GroupedDeliveryReports = new ObservableCollection<Grouping<string, DeliveryReportModel>>(reports
                .GroupBy(r => r.DeliveryStatus)
                .OrderBy(g => g.Key)
                .Select(g => new Grouping<string, DeliveryReportModel>(g.Key.ToString(), g.OrderBy(r => r.Name))));
        }

        public string Title => "Delivery Report";

        public ObservableCollection<MessageModel> Messages { get; }

        public ObservableCollection<Grouping<string, DeliveryReportModel>> GroupedDeliveryReports { get; }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());
    }
}
