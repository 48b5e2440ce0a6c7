/*
 * Display data for one channel message. Most values are fixed at construction. State only moves
 * forward through its setter: a value that compares lower than or equal to the current one is
 * ignored. SetNewState skips that rule and can move the state back.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;

namespace Lanveria.Forms.Models.Legacy
{
    public class ChannelMessageViewModel
    {
        public ChannelMessageViewModel(string id, string senderHandle, bool isHomeUser, DateTime timeSent, ChannelMessageState state, bool isSystemMessage, string senderUserId, bool isDeleted)
        {
            IsSystemMessage = isSystemMessage;
            SenderUserId = senderUserId;
            Id = id;
            SenderHandle = senderHandle;
            IsHomeUser = isHomeUser;
            TimeSent = timeSent;
            // Goes through the forward-only setter starting from the enum's default value, so a
            // state below that default is dropped.
            State = state;
            IsDeleted = isDeleted;
        }

        public string Id { get; set; }

        ChannelMessageState _state;
        public ChannelMessageState State 
        {
            get { return _state; }
            set
            {
                if (value > _state)
                {
                    _state = value;
                }
            }
        }

        public string SenderHandle { get; }

        public bool IsHomeUser { get; }

        public DateTime TimeSent { get; }

        public bool IsSystemMessage { get; }

        public string SenderUserId { get; }

        public bool IsDeleted { get; set; }

        public string FormattedTimeSent
        {
            get
            {
                // Compares against local today. Any TimeSent not before today, a future one
                // included, takes the Today branch. An earlier day this year prints day, month and
                // time, and an earlier year also adds the year.
                if (TimeSent.Date < DateTime.Now.Date)
                {
                    if (TimeSent.Date.Year < DateTime.Now.Date.Year)
                        return TimeSent.ToString("d MMM yyyy h:mm tt");
                    
                    return TimeSent.ToString("d MMM h:mm tt");
                }
                return "Today " + TimeSent.ToString("h:mm tt");
            }
        }

        public bool IsFirstUnreadMessage { get; set; }

        public void SetNewState(ChannelMessageState state)
        {
            _state = state;
        }
    }
}
