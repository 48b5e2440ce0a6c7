using System;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.Models
{
    public enum MessageOrigin { Unread, LoadEarlierMessages, Message, Contact, Interactive, Image , PDF , ReplyTo }
    public enum MessageType { Text, Image, PDF, Voice, Video, File, Contact, Interactive }
    public enum MessageCategory { All, Patient, Chat, Person_to_person, FlaggedCare, NormalCare, PrivateGroup, PublicGroup }
    public enum MessageLegacyType
    {
        ChannelTextMessage,
        ChannelMediaMessage,
        ChannelPinnedMediaMessage,
        ChannelPinnedMediaRemovedMessage,
        ChannelInteractiveMessage,
        ChannelContactSharingMessage
    }

    /// <summary>
    /// One row of a chat or of the mentions list. The copy constructor carries every field over,
    /// so the builders can turn a plain text row into one of the typed rows (media, PDF, reply,
    /// form, contact) after filling it.
    /// </summary>
    public class MessageModel : BaseModel
    {
        public MessageModel()
        {
        }

        public MessageModel(MessageModel messageModel)
        {
            Id = messageModel.Id;
            TextType = messageModel.TextType;
            MessageType = messageModel.MessageType;
            MessageOrigin = messageModel.MessageOrigin;
            MessageLegacyType = messageModel.MessageLegacyType;
            ThreadId = messageModel.ThreadId;
            NetworkId = messageModel.NetworkId;
            SenderName = messageModel.SenderName;
            SenderInitials = messageModel.SenderInitials;
            ThreadSender = messageModel.ThreadSender;
            ThreadName = messageModel.ThreadName;
            IsInMentionsList = messageModel.IsInMentionsList;
            IsHomeUser = messageModel.IsHomeUser;
            IsSystemMessage = messageModel.IsSystemMessage;
            IsDeleted = messageModel.IsDeleted;
            Date = messageModel.Date;
            State = messageModel.State;
            Message = messageModel.Message;
            MessageText = messageModel.MessageText;
            FormattedMessageText = messageModel.FormattedMessageText;
        }

        public TextType TextType { get; set; }

        public MessageType MessageType { get; set; }

        public MessageOrigin MessageOrigin { get; set; }

        public MessageLegacyType MessageLegacyType { get; set; }

        public string ThreadId { get; set; }

        public string NetworkId { get; set; }

        private string _senderName;
        public string SenderName
        {
            get => _senderName;
            set
            {
                _senderName = value;
                OnPropertyChanged(nameof(SenderName));
                OnPropertyChanged(nameof(AvatarColor));
            }
        }

        public string SenderInitials { get; set; }

        public string ThreadSender { get; set; }

        public string ThreadName { get; set; }

        /// <summary>
        /// Puts a renamed channel's new name after the "Patient Thread: " or "Group: " label; a row
        /// without a thread label is left as it is.
        /// </summary>
        public void UpdateChannelName(string channelName)
        {
            var labelEnd = ThreadName?.IndexOf(": ") ?? -1;
            if (labelEnd < 0)
            {
                return;
            }
            ThreadName = ThreadName.Substring(0, labelEnd + 2) + channelName;
            OnPropertyChanged(nameof(ThreadName));
        }

        public bool IsInMentionsList { get; set; }

        public bool IsHomeUser { get; set; }

        public bool IsSystemMessage { get; set; }

        private bool _isDeleted;
        public bool IsDeleted
        {
            get => _isDeleted;
            set
            {
                _isDeleted = value;
                OnPropertyChanged(nameof(IsDeleted));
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
        /// Compared against the local date. An earlier year shows the year, an earlier day this
        /// year shows day and month, and today shows "Today" and the time.
        /// </summary>
        public string DisplayDate
        {
            get
            {
                if (Date.Date < DateTime.Now.Date)
                {
                    if (Date.Date.Year < DateTime.Now.Date.Year)
                        return Date.ToString("d MMM yyyy h:mm tt");

                    return Date.ToString("d MMM h:mm tt");
                }
                return "Today " + Date.ToString("h:mm tt");
            }
        }

        private ChannelMessageState _state;
        public ChannelMessageState State
        {
            get => _state;
            set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
                OnPropertyChanged(nameof(MessageState));
                OnPropertyChanged(nameof(MessageSentColor));
            }
        }

        public void SetNewState(ChannelMessageState state)
        {
            State = state;
        }

        /// <summary>
        /// Icon glyph for the state of the home user's own message: one tick once sent, two once
        /// delivered or read, a clock while on its way and an alert when it failed.
        /// </summary>
        public string MessageState
        {
            get
            {
                switch (State)
                {
                    case ChannelMessageState.Sent:
                        return "\uf12c";
                    case ChannelMessageState.Delivered:
                    case ChannelMessageState.Read:
                        return "\uf12d";
                    case ChannelMessageState.Failed:
                        return "\uf026";
                    default:
                        return "\uf150";
                }
            }
        }

        /// <summary>
        /// Read messages show in the success colour, failed ones in the danger colour, the rest in
        /// the placeholder colour.
        /// </summary>
        public Color MessageSentColor
        {
            get
            {
                switch (State)
                {
                    case ChannelMessageState.Read:
                        return (Color)Xamarin.Forms.Application.Current.Resources["SuccessColor"];
                    case ChannelMessageState.Failed:
                        return (Color)Xamarin.Forms.Application.Current.Resources["DangerColor"];
                    default:
                        return (Color)Xamarin.Forms.Application.Current.Resources["TextPlaceHolderColor"];
                }
            }
        }

        public Color AvatarColor => (SenderName ?? string.Empty).StringToHslColor(0.6, 0.6);

        public ChannelMessage Message { get; set; }

        private string _messageText;
        public string MessageText
        {
            get => _messageText;
            set
            {
                _messageText = value;
                OnPropertyChanged(nameof(MessageText));
                OnPropertyChanged(nameof(HasMessageText));
                OnPropertyChanged(nameof(NotMessageText));
            }
        }

        private FormattedString _formattedMessageText;
        public FormattedString FormattedMessageText
        {
            get => _formattedMessageText;
            set
            {
                _formattedMessageText = value;
                OnPropertyChanged(nameof(FormattedMessageText));
            }
        }

        /// <summary>
        /// A row shows either its formatted text (mentions) or its plain text: the formatted label
        /// shows when there is formatted text.
        /// </summary>
        public bool NotMessageText => FormattedMessageText != null;

        public bool HasMessageText => FormattedMessageText == null && !string.IsNullOrEmpty(MessageText);
    }
}
