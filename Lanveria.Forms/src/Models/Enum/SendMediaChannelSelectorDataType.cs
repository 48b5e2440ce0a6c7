/*
 * Carespace, channel type and channel levels for the send-media selector, as in
 * ForwardMessageDataType.
 */
using System;

namespace Lanveria.Forms.Models.Enum
{
    public enum SendMediaChannelSelectorDataType
    {
        Carespace,
        ChannelType,
        Channel
    }
}
