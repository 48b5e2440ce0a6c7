using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Lanveria.Forms.Controllers;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Forms.Resources.Localization;
using Xamarin.Forms;

namespace Lanveria.Forms.Models
{
    /// <summary>
    /// One thread (channel) as the lists and the chat screen show it: its ids, its name, the care
    /// space it belongs to and, for the message list, its last message.
    /// </summary>
    public class ThreadModel : BaseModel
    {
        /// <summary>
        /// A thread from the channel menu, for the care and forward lists.
        /// </summary>
        public ThreadModel(ChannelMenuChannelModel channel, CarespaceFilterModel carespace, bool isCareThread, Color imageBackgroundColor)
        {
            ChannelId = channel.ChannelId;
            ServerChannelId = channel.ServerChannelId;
            NetworkId = channel.NetworkId;
            ThreadName = channel.ChannelHeader;
            ChannelType = channel.ChannelType;
            IsMuted = channel.IsMuted;
            Flag = channel.Flag;
            Flagged = channel.Flag == PatientCasePriorityFlags.High;
            UnreadMessagesCount = channel.UnReadMessageCount;
            Carespace = carespace;
            IsCareThread = isCareThread;
            ImageBackgroundColor = imageBackgroundColor;
        }

        /// <summary>
        /// A thread from the channel menu with its last message, for the message lists. Without a
        /// last message the thread is dated by its local creation time.
        /// </summary>
        public ThreadModel(ChannelMenuChannelModel channel, ChannelMessage lastMessage, string senderName, CarespaceFilterModel carespace, Color imageBackgroundColor)
            : this(channel, carespace, false, imageBackgroundColor)
        {
            UpdateDetails(channel, lastMessage, senderName, carespace, imageBackgroundColor);
        }

        /// <summary>
        /// Takes the channel's current name, flag, unread count and last message. Without a last
        /// message the thread is dated by its local creation time (a PubNub time token: 100 ns since the Unix epoch).
        /// </summary>
        public void UpdateDetails(ChannelMenuChannelModel channel, ChannelMessage lastMessage, string senderName, CarespaceFilterModel carespace, Color imageBackgroundColor)
        {
            ServerChannelId = channel.ServerChannelId;
            ThreadName = channel.ChannelHeader;
            IsMuted = channel.IsMuted;
            Flag = channel.Flag;
            Flagged = channel.Flag == PatientCasePriorityFlags.High;
            UnreadMessagesCount = channel.UnReadMessageCount;
            Carespace = carespace;
            ImageBackgroundColor = imageBackgroundColor;
            SenderName = senderName;
            if (lastMessage != null)
            {
                Date = lastMessage.TimeSent;
                LastMessageText = ChatText(lastMessage);
            }
            else
            {
                Date = DateTimeOffset.FromUnixTimeMilliseconds(channel.LocalCreationTimeToken / 10000).LocalDateTime;
            }
            OnPropertyChanged(nameof(SenderName));
            OnPropertyChanged(nameof(LastMessageText));
            OnPropertyChanged(nameof(Carespace));
            OnPropertyChanged(nameof(ImageBackgroundColor));
        }

        /// <summary>
        /// A message's text as the chat shows it (a text deleted, or its mentions by name; a media's
        /// caption; a contact's name; a form's name), with the members the chat knows: a group's
        /// members, none in the other threads. The preview loads no thumbnail.
        /// </summary>
        private string ChatText(ChannelMessage message)
        {
            var members = ChannelType == typeof(PatientGroupChannel) ? Ioc.Get<PatientGroupChannelDataView>().GetMembers(NetworkId, ServerChannelId)
                : ChannelType == typeof(PrivateGroupChannel) ? Ioc.Get<PrivateGroupChannelDataView>().GetMembers(NetworkId, ServerChannelId)
                : new List<GroupChannelMemberDataViewItem>();
            var controller = new MessageController(null) { ChannelMembers = new ObservableCollection<UserModel>(members.ConvertAll(x => new UserModel(x.UserId, x.FirstName, x.LastName))) };
            var model = controller.BuildMessage(this, message, SenderName, false, false, new CancellationToken(true));
            return (model as ContactMessageModel)?.ContactName ?? (model as InteractiveMessageModel)?.FormName ?? model.MessageText ?? model.FormattedMessageText?.ToString();
        }

        /// <summary>
        /// A private group just opened, before the channel menu lists it.
        /// </summary>
        public ThreadModel(PrivateGroupChannel channel, CarespaceFilterModel carespace)
        {
            ChannelId = channel.Id;
            ServerChannelId = channel.ServerChannelId;
            NetworkId = channel.NetworkId;
            ThreadName = channel.GroupName;
            ChannelType = typeof(PrivateGroupChannel);
            IsMuted = channel.IsMuted;
            Carespace = carespace;
            ImageBackgroundColor = carespace?.CareSpaceColor ?? Color.Default;
        }

        /// <summary>
        /// A private message channel just opened with a user, named after that user.
        /// </summary>
        public ThreadModel(PrivateMessageChannel channel, CarespaceFilterModel carespace, string userName)
        {
            ChannelId = channel.Id;
            ServerChannelId = channel.ServerChannelId;
            NetworkId = channel.NetworkId;
            ThreadName = userName;
            ChannelType = typeof(PrivateMessageChannel);
            IsMuted = channel.IsMuted;
            Carespace = carespace;
            ImageBackgroundColor = carespace?.CareSpaceColor ?? Color.Default;
        }

        public string ChannelId { get; set; }

        public string ServerChannelId { get; set; }

        public string NetworkId { get; set; }

        public Type ChannelType { get; set; }

        public CarespaceFilterModel Carespace { get; set; }

        public bool IsCareThread { get; set; }

        public Color ImageBackgroundColor { get; set; }

        public string SenderName { get; set; }

        public string LastMessageText { get; set; }

        private int _unreadMessagesCount;
        public int UnreadMessagesCount
        {
            get => _unreadMessagesCount;
            set
            {
                _unreadMessagesCount = value;
                OnPropertyChanged(nameof(UnreadMessagesCount));
            }
        }

        private string _threadName;
        public string ThreadName
        {
            get => _threadName;
            set
            {
                _threadName = value;
                OnPropertyChanged(nameof(ThreadName));
            }
        }

        private DateTime _date;
        public DateTime Date
        {
            get => _date;
            set
            {
                _date = value;
                OnPropertyChanged(nameof(Date));
                OnPropertyChanged(nameof(DisplayDate));
            }
        }

        /// <summary>
        /// Today shows the time, yesterday shows "Yesterday", older dates show the day.
        /// </summary>
        public string DisplayDate
        {
            get
            {
                if (Date == DateTime.MinValue)
                {
                    return string.Empty;
                }
                if (Date.Date == DateTime.Now.Date)
                {
                    return Date.ToString("h:mm tt");
                }
                if (Date.Date == DateTime.Now.Date.AddDays(-1))
                {
                    return AppResource.Models_MessageThreadModel_DisplayDateYesterday;
                }
                return Date.ToString("d MMM yyyy");
            }
        }

        private bool _isMuted;
        public bool IsMuted
        {
            get => _isMuted;
            set
            {
                _isMuted = value;
                OnPropertyChanged(nameof(IsMuted));
            }
        }

        public PatientCasePriorityFlags Flag { get; set; }

        private bool _flagged;
        public bool Flagged
        {
            get => _flagged;
            set
            {
                _flagged = value;
                OnPropertyChanged(nameof(Flagged));
            }
        }

        /// <summary>
        /// Patient threads are patient; private and public groups are groups; private messages are
        /// person to person chats.
        /// </summary>
        public MessageCategory MessageCategory
        {
            get
            {
                if (ChannelType == typeof(PatientGroupChannel))
                {
                    return MessageCategory.Patient;
                }
                if (ChannelType == typeof(PrivateGroupChannel))
                {
                    return MessageCategory.PrivateGroup;
                }
                if (ChannelType == typeof(PublicGroupChannel))
                {
                    return MessageCategory.PublicGroup;
                }
                return MessageCategory.Person_to_person;
            }
        }

        /// <summary>
        /// Icon glyph per category: a patient, a group, or a person.
        /// </summary>
        public string MessageCategoryIcon
        {
            get
            {
                switch (MessageCategory)
                {
                    case MessageCategory.Patient:
                        return "\uF2E3";
                    case MessageCategory.PrivateGroup:
                    case MessageCategory.PublicGroup:
                        return "\uF848";
                    default:
                        return "\uF368";
                }
            }
        }

        public ThreadModel(PatientGroupChannel channel, CarespaceFilterModel carespace)
        {
            ChannelId = channel.Id;
            ServerChannelId = channel.ServerChannelId;
            NetworkId = channel.NetworkId;
            ThreadName = channel.GroupName;
            ChannelType = typeof(PatientGroupChannel);
            IsMuted = channel.IsMuted;
            Flag = channel.Flag;
            Flagged = channel.Flag == PatientCasePriorityFlags.High;
            Carespace = carespace;
            IsCareThread = true;
            ImageBackgroundColor = carespace?.CareSpaceColor ?? Color.Default;
        }
    }
}
