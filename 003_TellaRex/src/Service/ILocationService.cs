using System;
using TellaRex.Location.Delegate;

namespace TellaRex.Service
{
    ///<summary>
    ///
    /// Version: 1.0.0.0
    /// Description: EasyLocation ILocationService
    ///</summary>
    public interface ILocationService
    {
        /// <summary>
        /// Returns the current position.
        /// </summary>
        /// <returns>current position</returns>
        IPosition GetMyPosition();

        /// <summary>
        /// Use the class to bind the delegate class of the presentation layer to show the status of the service level.
        /// </summary>
        /// <param name="pLocationDelegate">Delegate class instance.</param>
        void AddObserverToLocationEvent(LocationEventHandler pLocationDelegate);

        /// <summary>
        /// Use this method if you want to remove the instance of the delegate method.
        /// </summary>
        /// <param name="pLocationDelegate">Delegat class instance.</param>
        void RemoveObserverFromLocationEvent(LocationEventHandler pLocationDelegate);
    }
}
