/*
 * Declares a monitor that can be started and stopped, reports a two-state connection, and signals
 * OnConnected or OnDisconnected through settable callbacks.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public interface InternetConnectionMonitor
    {
        void Start();

        void Stop();

        InternetConnectionStates ConnectionState { get; }

        Action OnConnected { get; set; }

        Action OnDisconnected { get; set; }
    }
}
