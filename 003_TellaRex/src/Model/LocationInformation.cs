/*
 * Holds a position, two map images and two formatted text values behind ILocationInformation, with
 * no logic beyond storing and returning them.
 */
using TellaRex.Service;

namespace TellaRex.Model
{
    class LocationInformation:ILocationInformation
    {
        /// <summary>
        /// Every field starts null, so readers must handle members that were never set.
        /// </summary>
        private IPosition mPosition = null;
        /// <summary>
        /// Arrays are kept by reference: changing the array passed to a setter also changes what
        /// the getter returns.
        /// </summary>
        private byte[] mOutdoorMap = null;
        private byte[] mIndoorMap = null;
        /// <summary>
        /// The four non-position members match those on the SOAP LocationInformation, which has no
        /// Position.
        /// </summary>
        private string mFormattedAddress = null;
        private string mFormattedPoI = null;

        #region ILocationInformation Member

        public IPosition Position
        {
            get
            {
                return mPosition;
            }
            set
            {
                mPosition = value;
            }
        }

        public byte[] OutdoorMap
        {
            get
            {
                return mOutdoorMap;
            }
            set
            {
                mOutdoorMap = value;
            }
        }

        public byte[] IndoorMap
        {
            get
            {
                return mIndoorMap;
            }
            set
            {
                mIndoorMap = value;
            }
        }

        public string FormattedAddress
        {
            get
            {
                return mFormattedAddress;
            }
            set
            {
                mFormattedAddress = value;
            }
        }

        public string FormattedPoI
        {
            get
            {
                return mFormattedPoI;
            }
            set
            {
                mFormattedPoI = value;
            }
        }

        #endregion
    }
}
