/*
 * Chooses between the FAQ and Contact Us help web views.
 */
using System;

namespace Lanveria.Forms.Models.Enum
{
    public enum HelpWebViewType
    {
        FAQ,
        ContactUs
    }
}
