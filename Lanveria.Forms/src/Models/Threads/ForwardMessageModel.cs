/*
 * Builds the rows of a forward-destination picker, with one constructor per row kind.
 * ForwardMessageDataType lets a bound template tell a care space row, a header row and a channel
 * row apart. Only IsSelected raises change notifications; the other properties are filled by the
 * constructors and notify nothing.
 */
using System;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Application;

namespace Lanveria.Forms.Models.Threads
{
    /// <summary>
    /// One row of the channel picker: a care space header, a channel-kind header, or a channel
    /// that can be selected.
    /// </summary>
    public class ForwardMessageModel : BaseModel
    {
        public ForwardMessageModel(CarespaceFilterModel carespace)
        {
            ForwardMessageDataType = ForwardMessageDataType.Carespace;
            Id = carespace.Id;
            // A care space row stores its own id in both Id and NetworkId. NetworkId is the same
            // field that channel rows fill with their network id.
            NetworkId = carespace.Id;
            CarespaceName = carespace.Name;
        }

        /// <summary>
        /// A header row holds only its kind and a label in ChannelName. Id, ChannelId, NetworkId
        /// and ChannelType stay null.
        /// </summary>
        public ForwardMessageModel(ForwardMessageDataType dataType, string name)
        {
            ForwardMessageDataType = dataType;
            ChannelName = name;
        }

        public ForwardMessageModel(ChannelMenuChannelModel channel)
        {
            ForwardMessageDataType = ForwardMessageDataType.Channel;
            Id = channel.ChannelId;
            // For a channel row, Id and ChannelId both hold the channel id.
            ChannelId = channel.ChannelId;
            NetworkId = channel.NetworkId;
            ChannelName = channel.ChannelHeader;
            ChannelType = channel.ChannelType;
        }

        public ForwardMessageDataType ForwardMessageDataType { get; set; }

        public string CarespaceName { get; set; }

        public string ChannelName { get; set; }

        public string ChannelId { get; set; }

        public string NetworkId { get; set; }

        public Type ChannelType { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
