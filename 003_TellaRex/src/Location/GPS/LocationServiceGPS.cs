using System;
using GpsToolsNET;
using TellaRex.Service;
using TellaRex.Location.Delegate;

namespace TellaRex.Location.GPS
{
    ///<summary>
    /// Description: EasyLocation LocationServiceGPS
    ///</summary>
    public class LocationServiceGPS
    {
        /// <summary>
        /// The parser is created once and reused; its port is only opened inside GetPosition.
        /// </summary>
        private NmeaParser mGps;

        /// <summary>
        /// Will be fired, when the location service is working.
        /// </summary>
        public event LocationEventHandler mLocationEvent;
     
 
        /// <summary>
        /// Constructor of LocationServiceGPS.
        /// </summary>
        public LocationServiceGPS()
        {
            // The license object is never attached to the parser here; it only sets a key.
            License license = new License();
            license.LicenseKey = "YOUR_GPSTOOLS_LICENSE_KEY";
            this.mGps = new NmeaParser();
            this.mGps.Parent = null;
            // Events on the parser are switched off, so the fix is read synchronously through
            // GetGpsFix.
            this.mGps.NoEvents = true;
        }


        /// <summary>
        /// Activate GPS receiver and returns the current position.
        /// </summary>
        /// <returns>Returns the current position.</returns>
        public IPosition GetPosition()
        {
            // GetPosition never throws to its caller: any failure, including a missing fix, falls
            // back to the default position.
            GpsToolsNET.GpsFix lGpsFix = null;
            IPosition lPosition = null;

            try
            {
                if (mLocationEvent != null)
                {
                    //Invokes the delegate of this class to activate the status bar of the client, the location service is working.
                    mLocationEvent(this, new LocationEventArgs("Starting GPS positioning..."));
                }

                //Set some properties to work with GPS service.
                this.mGps.ComPort = 6;
                this.mGps.BaudRate = 4800;

                //Enables GPS feature.
                this.mGps.PortEnabled = true;

                //Get the value of actual GPS receiver; the client will maximal wait 10 seconds to get a GPS value.
                lGpsFix = this.mGps.GetGpsFix(10000, 0);

                //Disable GPS feature.
                this.mGps.PortEnabled = false;

                // A null fix means nothing was received in time; the throw below sends control to
                // the catch fallback.
                if (lGpsFix != null)
                {
                    //Substitute the GPS latitude and longitude in an position, to use his value on a komfort way later.
                    lPosition = new SimplePosition();
                    lPosition.Latitide = (decimal)lGpsFix.Position.Latitude;
                    lPosition.Longitude = (decimal)lGpsFix.Position.Longitude;
                }
                else
                {
                    if (mLocationEvent != null)
                    {
                        //Invokes the delegate of this class to activate the status bar of the client, the location service is not working. 
                        // An empty status text tells listeners to clear their status display.
                        mLocationEvent(this, new LocationEventArgs(""));
                    }

                    //Get an error, if no GPS value was received (no GPS receiver).
                    throw new ApplicationException("No GPS!");
                }


                if (mLocationEvent != null)
                {
                    //Invokes the delegate of this class to activate the status bar of the client, the location service is not working. 
                    mLocationEvent(this, new LocationEventArgs("GPS positioning accomplished!"));
                }

            }
            catch (Exception) 
            {
                //Disable GPS feature, also when reading the fix failed.
                if (this.mGps.PortEnabled)
                {
                    this.mGps.PortEnabled = false;
                }

                // Reached on any exception, including the "No GPS!" throw above, so listeners
                // always get a clearing event on failure.
                if (mLocationEvent != null)
                {
                    //Invokes the delegate of this class to activate the status bar of the client, the location service is not working. 
                    mLocationEvent(this, new LocationEventArgs(""));
                }


                //Workaround of problem, if no GPS receiver is available or connected! Sets the localtion in the middle of a german place.

                lPosition = new SimplePosition();
                // These are the same default coordinates that LocationService uses in its own
                // fallback.
                lPosition.Latitide = 53.5570655M;
                lPosition.Longitude = 10.0229055M;
            }

            return lPosition;
        }
    }
}
