/*
 * Three forwarding levels: carespace, channel type and channel.
 */
using System;

namespace Lanveria.Forms.Models.Enum
{
    public enum ForwardMessageDataType
    {
        Carespace,
        ChannelType,
        Channel
    }
}
