namespace GpsToolsNET
{
    /// <summary>
    /// a class that defines a custom grid (projection) for use in GpsToolsNET
    /// </summary>
    public partial class CustomGrid
    {
        /// <summary>
        /// Wraps an existing internal grid, sharing it rather than copying.
        /// </summary>
        internal CustomGrid(gtCustomGrid custom_grid)
        {
            m_pCustomGrid = custom_grid;
        }

        /// <summary>
        /// creates a new instance of the CustomGrid class with a default initial value (transverse
        /// Mercator on a custom datum, scale factor 1)
        /// </summary>
        public CustomGrid()
        {
            m_pCustomGrid = new gtCustomGrid();
        }

        /// <summary>
        /// A built-in datum, or CUSTOM_DATUM once CustomDatum has been set.
        /// </summary>
        public Datum Datum
        {
            get
            {
                var datum = (Datum)m_pCustomGrid.GetDatumInx();
                m_check_error();

                return datum;
            }
            set
            {
                m_pCustomGrid.SetDatumInx((short)value);
                m_check_error();
            }
        }

        /// <summary>
        /// The grid's own datum; setting it switches Datum to CUSTOM_DATUM. The getter shares the
        /// datum, so changes to it reach this grid.
        /// </summary>
        public CustomDatum CustomDatum
        {
            get
            {
                var custom_datum = new CustomDatum(m_pCustomGrid.GetCustomDatum());
                m_check_error();

                return custom_datum;
            }
            set
            {
                m_pCustomGrid.SetCustomDatum(value != null ? value.GetGtCustomDatum() : null);
                m_check_error();
            }
        }

        public Algorithm Algorithm
        {
            get
            {
                var algorithm = (Algorithm)m_pCustomGrid.GetAlgorithm();
                m_check_error();

                return algorithm;
            }
            set
            {
                m_pCustomGrid.SetAlgorithm((int)value);
                m_check_error();
            }
        }

        public double FalseEasting
        {
            get
            {
                var false_easting = m_pCustomGrid.GetFalseEasting();
                m_check_error();

                return false_easting;
            }
            set
            {
                m_pCustomGrid.SetFalseEasting(value);
                m_check_error();
            }
        }

        public double FalseNorthing
        {
            get
            {
                var false_northing = m_pCustomGrid.GetFalseNorthing();
                m_check_error();

                return false_northing;
            }
            set
            {
                m_pCustomGrid.SetFalseNorthing(value);
                m_check_error();
            }
        }

        public double ScaleFactor
        {
            get
            {
                var scale_factor = m_pCustomGrid.GetScaleFactor();
                m_check_error();

                return scale_factor;
            }
            set
            {
                m_pCustomGrid.SetScaleFactor(value);
                m_check_error();
            }
        }

        /// <summary>
        /// Angles are in decimal degrees.
        /// </summary>
        public double LatitudeOfOrigin
        {
            get
            {
                var latitude_of_origin = m_pCustomGrid.GetLatitudeOfOriginDecDeg();
                m_check_error();

                return latitude_of_origin;
            }
            set
            {
                m_pCustomGrid.SetLatitudeOfOriginDecDeg(value);
                m_check_error();
            }
        }

        public double LongitudeOfOrigin
        {
            get
            {
                var longitude_of_origin = m_pCustomGrid.GetLongitudeOfOriginDecDeg();
                m_check_error();

                return longitude_of_origin;
            }
            set
            {
                m_pCustomGrid.SetLongitudeOfOriginDecDeg(value);
                m_check_error();
            }
        }

        public double LatitudeSP1
        {
            get
            {
                var latitude_sp1 = m_pCustomGrid.GetLatitudeSP1DecDeg();
                m_check_error();

                return latitude_sp1;
            }
            set
            {
                m_pCustomGrid.SetLatitudeSP1DecDeg(value);
                m_check_error();
            }
        }

        public double LatitudeSP2
        {
            get
            {
                var latitude_sp2 = m_pCustomGrid.GetLatitudeSP2DecDeg();
                m_check_error();

                return latitude_sp2;
            }
            set
            {
                m_pCustomGrid.SetLatitudeSP2DecDeg(value);
                m_check_error();
            }
        }

        /// <summary>
        /// Returns the wrapped object itself; no reference is added.
        /// </summary>
        internal gtCustomGrid GetGtCustomGrid()
        {
            return m_pCustomGrid;
        }

        private unsafe void m_check_error()
        {
            if (m_pCustomGrid.GetErrNum() != 0)
            {
                throw new System.Exception(new string(m_pCustomGrid.GetErrDesc()));
            }
        }

        private gtCustomGrid m_pCustomGrid;
    }

    partial class gtCustomGrid
    {
        /// <summary>
        /// Selects a built-in datum; the custom datum is kept but only used with index 28.
        /// </summary>
        public void SetDatumInx(short v)
        {
            m_clear_err();
            m_datum_inx = v;
        }
    }
}
