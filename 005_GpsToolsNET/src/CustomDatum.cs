/*
 * Wraps a gtCustomDatum so that callers can read and set the ellipsoid and transformation
 * parameters of a custom datum as properties. Every getter and setter forwards to the wrapped
 * object and then calls m_check_error. The wrapped instance is the one gtDatumCalc later reads
 * through m_from_custom_datum, so values set here reach the datum calculation.
 */
namespace GpsToolsNET
{
    /// <summary>
    /// a class that defines a custom geoid datum for use in GpsToolsNET
    /// </summary>
    public partial class CustomDatum
    {
        /// <summary>
        /// Stores the given instance as is. The wrapper and the code that created it then refer to
        /// the same gtCustomDatum, so a property set here changes that shared object.
        /// </summary>
        internal CustomDatum(gtCustomDatum custom_datum)
        {
            m_pCustomDatum = custom_datum;
        }

        /// <summary>
        /// creates a new instance of the CustomDatum class with a default initial value
        /// </summary>
        public CustomDatum()
        {
            m_pCustomDatum = new gtCustomDatum();
        }

        /// <summary>
        /// The ellipsoid size. m_from_custom_datum copies it into ellipsoid-&gt;a, next to E2,
        /// which goes into ellipsoid-&gt;e2.
        /// </summary>
        public double SemiMajorAxis
        {
            get
            {
                var semi_major_axis = m_pCustomDatum.GetSemiMajorAxis();
                m_check_error();

                return semi_major_axis;
            }
            set
            {
                m_pCustomDatum.SetSemiMajorAxis(value);
                m_check_error();
            }
        }

        public double E2
        {
            get
            {
                var e2 = m_pCustomDatum.GetE2();
                m_check_error();

                return e2;
            }
            set
            {
                m_pCustomDatum.SetE2(value);
                m_check_error();
            }
        }

        /// <summary>
        /// DeltaX, DeltaY and DeltaZ are the three shift terms, which m_from_custom_datum copies
        /// into datum-&gt;dx, dy and dz.
        /// </summary>
        public double DeltaX
        {
            get
            {
                var delta_x = m_pCustomDatum.GetDeltaX();
                m_check_error();

                return delta_x;
            }
            set
            {
                m_pCustomDatum.SetDeltaX(value);
                m_check_error();
            }
        }

        public double DeltaY
        {
            get
            {
                var delta_y = m_pCustomDatum.GetDeltaY();
                m_check_error();

                return delta_y;
            }
            set
            {
                m_pCustomDatum.SetDeltaY(value);
                m_check_error();
            }
        }

        public double DeltaZ
        {
            get
            {
                var delta_z = m_pCustomDatum.GetDeltaZ();
                m_check_error();

                return delta_z;
            }
            set
            {
                m_pCustomDatum.SetDeltaZ(value);
                m_check_error();
            }
        }

        /// <summary>
        /// RotX, RotY and RotZ go through the Seconds accessors of gtCustomDatum. The datum
        /// calculation reads the same rotations through the Rads accessors.
        /// </summary>
        public double RotX
        {
            get
            {
                var rot_x = m_pCustomDatum.GetRotXSeconds();
                m_check_error();

                return rot_x;
            }
            set
            {
                m_pCustomDatum.SetRotXSeconds(value);
                m_check_error();
            }
        }

        public double RotY
        {
            get
            {
                var rot_y = m_pCustomDatum.GetRotYSeconds();
                m_check_error();

                return rot_y;
            }
            set
            {
                m_pCustomDatum.SetRotYSeconds(value);
                m_check_error();
            }
        }

        public double RotZ
        {
            get
            {
                var rot_z = m_pCustomDatum.GetRotZSeconds();
                m_check_error();

                return rot_z;
            }
            set
            {
                m_pCustomDatum.SetRotZSeconds(value);
                m_check_error();
            }
        }

        /// <summary>
        /// Copied into datum-&gt;ds by m_from_custom_datum.
        /// </summary>
        public double ScaleFactor
        {
            get
            {
                var scale_factor = m_pCustomDatum.GetScaleFactor();
                m_check_error();

                return scale_factor;
            }
            set
            {
                m_pCustomDatum.SetScaleFactor(value);
                m_check_error();
            }
        }

        /// <summary>
        /// Returns the wrapped instance itself, not a copy, so internal callers work on the same
        /// object this wrapper edits.
        /// </summary>
        internal gtCustomDatum GetGtCustomDatum()
        {
            return m_pCustomDatum;
        }

        private gtCustomDatum m_pCustomDatum;
    }
}
