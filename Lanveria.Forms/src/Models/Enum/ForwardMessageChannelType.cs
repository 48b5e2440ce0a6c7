/*
 * Names four channel kinds used when forwarding a message.
 */
using System;

namespace Lanveria.Forms.Models.Enum
{
    public enum ForwardMessageChannelType
    {
        PrivateMessage,
        PrivateGroup,
        PatientCase,
        PublicGroup
    }
}
