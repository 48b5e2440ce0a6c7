/*
 * Exception subclass that only forwards a message to the base Exception and adds nothing else.
 */
using System;

namespace Lanveria.Mobile.Mothership.Application
{
    public class LanveriaUnabletoOpenDBException : Exception
    {
        public LanveriaUnabletoOpenDBException(string message) : base(message)
        {
        }
    }
}
