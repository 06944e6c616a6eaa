/*
 * Exposes the GPS-backed location service through ILocationService: observers subscribe to the
 * wrapped GPS object's status event, and position requests go to that object, with a fixed
 * fallback position.
 */
using System;
using TellaRex.Service;
using TellaRex.Location.Delegate;
using TellaRex.Location.GPS;


namespace TellaRex.Location
{
    public class LocationService:ILocationService
    {
        protected LocationServiceGPS mLocationServiceGPS;
        protected IPosition mPosition;

        public LocationService()
        {
            this.mLocationServiceGPS = new LocationServiceGPS();
        }

        #region ILocationService Members
         
        public void AddObserverToLocationEvent(LocationEventHandler pLocationDelegate)
        {
            // Handlers attach directly to the GPS object's event, so they receive every status
            // text it raises during positioning.
            this.mLocationServiceGPS.mLocationEvent += pLocationDelegate;
        }

        public void RemoveObserverFromLocationEvent(LocationEventHandler pLocationDelegate)
        {
            this.mLocationServiceGPS.mLocationEvent -= pLocationDelegate;
        }

        public IPosition GetMyPosition()
        {
            try
            {
                // Any exception yields the same fixed coordinates; this constructor takes
                // longitude first, then latitude.
                return this.mLocationServiceGPS.GetPosition();
            }
            catch (Exception)
            {
                //Workaround of problem, when no GPS receiver is avaiable. Returns the default position (german place).
                return new SimplePosition(10.0229055M, 53.5570655M);
            }
        }
             
        #endregion
    }
}
