/*
 * Exception used to report a failed exchange with the remote server, carrying only a message.
 */
using System;

namespace Lanveria.Mobile.Mothership.Application
{
    public class LanveriaCommsFailedException : Exception
    {
        public LanveriaCommsFailedException(string message) : base(message)
        {
        }
    }
}
