/*
 * Builds the rows of a destination picker for media, with one constructor per row kind.
 * SendMediaChannelSelectorDataType lets a bound template tell a care space row, a header row and a
 * channel row apart. Only IsSelected raises change notifications; the other properties are set by
 * the constructors and notify nothing.
 */
using System;
using Lanveria.Forms.Models.Enum;
using Lanveria.Mobile.Mothership.Application;

namespace Lanveria.Forms.Models.Shared
{
    /// <summary>
    /// One row of the channel picker: a care space header, a channel-kind header, or a channel
    /// that can be selected.
    /// </summary>
    public class SendMediaChannelSelectorModel : BaseModel
    {
        public SendMediaChannelSelectorModel(CarespaceFilterModel carespace)
        {
            SendMediaChannelSelectorDataType = SendMediaChannelSelectorDataType.Carespace;
            Id = carespace.Id;
            // A care space row puts its own id in both Id and NetworkId. NetworkId is the same
            // field that channel rows fill with their network id.
            NetworkId = carespace.Id;
            CarespaceName = carespace.Name;
        }

        /// <summary>
        /// A header row carries only its kind and a label. The label goes into ChannelName, and Id,
        /// ChannelId, NetworkId and ChannelType stay null.
        /// </summary>
        public SendMediaChannelSelectorModel(SendMediaChannelSelectorDataType dataType, string name)
        {
            SendMediaChannelSelectorDataType = dataType;
            ChannelName = name;
        }

        public SendMediaChannelSelectorModel(ChannelMenuChannelModel channel)
        {
            SendMediaChannelSelectorDataType = SendMediaChannelSelectorDataType.Channel;
            Id = channel.ChannelId;
            // For a channel row, Id and ChannelId hold the same channel id.
            ChannelId = channel.ChannelId;
            NetworkId = channel.NetworkId;
            ChannelName = channel.ChannelHeader;
            ChannelType = channel.ChannelType;
        }

        public SendMediaChannelSelectorDataType SendMediaChannelSelectorDataType { get; set; }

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
