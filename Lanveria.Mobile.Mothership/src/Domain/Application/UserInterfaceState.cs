using System;
using Lanveria.Mobile.Mothership.Application;

namespace Lanveria.Mobile.Mothership.Domain.Application
{
    /// <summary>
    /// Service that exposes whether the UI is in the foreground and a settable callback that
    /// receives the new value.
    /// </summary>
    public interface UserInterfaceState : SystemService
    {
        bool IsInForeground { get; }

        Action<bool> OnIsInForegroundChanged { get; set; }
    }
}
