/*
 * Exception type that carries only a message and adds no other data.
 */
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Database
{
    public class LanveriaDBInvalidKeyException : Exception
    {
        public LanveriaDBInvalidKeyException(string message) : base(message)
        {
        }
    }
}
