using System;
using TellaRex.Service;

namespace TellaRex.Location
{
    ///<summary>
    /// Description: EasyLocation LocationEventArgs
    ///</summary>
    public class LocationEventArgs : EventArgs, ILocationEventArgs
    {
        /// <summary>
        /// The text is fixed at construction. An empty string means the service has stopped
        /// working.
        /// </summary>
        private readonly string mStatusText;

        /// <summary>
        /// Constructor for the delegate class of LocationServiceGPS.
        /// </summary>
        /// <param name="pStatusText">Information, which contains what's going on on service level.</param>
        public LocationEventArgs(string pStatusText)
        {
            this.mStatusText = pStatusText;
        }

        /// <summary>
        /// Get the status of service level.
        /// </summary>
        public string StatusText
        {
            get
            {
                return mStatusText;
            }
        }
    }
}
