/*
 * Event arguments carrying one ContactModel, set once in the constructor, to event handlers.
 */
using System;
using Lanveria.Forms.Models;

namespace Lanveria.Forms.Services
{
    public class ContactEventArgs : EventArgs
    {
        public ContactModel Contact { get; }

        public ContactEventArgs(ContactModel contact)
        {
            Contact = contact;
        }
    }
}
