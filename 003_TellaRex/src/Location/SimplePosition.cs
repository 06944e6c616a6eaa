using TellaRex.Service;

namespace TellaRex.Location
{
    /// <summary>
    /// Implements the IPosition interface specifing two coordinates of a simple position (longitude and latitude).
    /// </summary>
    public class SimplePosition : IPosition
    {
        /// <summary>
        /// Latitude of the position defined as decimal value.
        /// </summary>
        protected decimal mLatitude;
        /// <summary>
        /// Longitude of the position defined as decimal value.
        /// </summary>
        protected decimal mLongitude;

        /// <summary>
        /// Constructor creates new instance of Position class and sets latitude and longitude to 0.
        /// </summary>
        public SimplePosition()
        {
            // A new position starts at 0/0 until both coordinates are set.
            mLatitude = 0.0M;
            mLongitude = 0.0M;
        }

        /// <summary>
        /// Constructor creates new instance of Position class and sets the given parameters to the position's longitude and latitude.
        /// </summary>
        /// <param name="pLongitude">Longitude to use for positioning.</param>
        /// <param name="pLatitude">Latitude to use for positioning.</param>
        public SimplePosition(decimal pLongitude, decimal pLatitude)
        {
            mLatitude = pLatitude;
            mLongitude = pLongitude;
        }

        /// <summary>
        /// Longitude of the simple position.
        /// </summary>
        public decimal Longitude
        {
            get
            {
                return mLongitude;
            }
            set
            {
                mLongitude = value;
            }
        }


        /// <summary>
        /// Latitude of the simple position
        /// </summary>
        public decimal Latitide
        {
            get
            {
                return mLatitude;
            }
            set
            {
                mLatitude = value;
            }
        }
    }
}
