using System;
using TellaRex.Service;

namespace TellaRex.Location.Delegate
{
    /// <summary>
    /// Represents delegate for location event.
    /// </summary>
    public delegate void LocationEventHandler(Object pSender, ILocationEventArgs pLocationEventArgs);
}
