/*
 * Mutable place record implementing IPlace: identifier, name, coordinates and a range, with
 * setters that store values without checks.
 */
using System;
using TellaRex.Service;

namespace TellaRex.Model
{
    class Place:IPlace
    {
        /// <summary>
        /// Unset, Id stays Guid.Empty and the coordinates and range stay zero.
        /// </summary>
        private Guid mId;
        private string mName;
        private decimal mLatitude;
        private decimal mLongitude;
        /// <summary>
        /// Range is a double while coordinates are decimal, so combining them needs a conversion.
        /// </summary>
        private double mRange;

        /// <summary>
        /// Returns the name alone, so a place whose name was never set returns null.
        /// </summary>
        public override string ToString()
        {
            return mName;
        }

        #region IPlace Member

        public Guid Id
        {
            get
            {
                return mId;
            }
            set
            {
                mId = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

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
        /// Spelled Latitude here, unlike the Latitide member of IPosition.
        /// </summary>
        public decimal Latitude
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

        public double Range
        {
            get
            {
                return mRange;
            }
            set
            {
                mRange = value;
            }
        }

        #endregion
    }
}
