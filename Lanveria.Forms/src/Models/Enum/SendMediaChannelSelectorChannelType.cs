/*
 * Four channel kinds for the send-media selector, the same members as ForwardMessageChannelType.
 */
using System;

namespace Lanveria.Forms.Models.Enum
{
    public enum SendMediaChannelSelectorChannelType
    {
        PrivateMessage,
        PrivateGroup,
        PatientCase,
        PublicGroup
    }
}
