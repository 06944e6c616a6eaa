// gtCustomGrid.cs

namespace GpsToolsNET {
    using System;
    using System.Runtime.InteropServices;

    partial class gtCustomGrid : gtObject {
        /// <summary>
        /// Holds an index into the Datum enumeration. It starts as CUSTOM_DATUM, and SetCustomDatum
        /// sets it back to that value. Compare uses it to choose between comparing datum objects
        /// and comparing indices.
        /// </summary>
        private short m_datum_inx;
        /// <summary>
        /// A reference-counted datum object that this grid holds one reference to. It can be null
        /// after SetCustomDatum(null) or after copying a grid whose datum was null. GetCustomDatum
        /// replaces a null with a fresh zeroed instance.
        /// </summary>
        private gtCustomDatum m_custom_datum;
        /// <summary>
        /// Holds an Algorithm value as a plain int. SetAlgorithm stores any int without checking it
        /// against the enumeration.
        /// </summary>
        private int m_algorithm;
        private double m_false_easting;
        private double m_false_northing;
        /// <summary>
        /// The origin latitude and longitude and the SP1 and SP2 latitudes are all stored in
        /// radians. The DecDeg accessors convert on every call.
        /// </summary>
        private double m_longitude_of_origin;
        private double m_latitude_of_origin;
        /// <summary>
        /// Starts at 1.0, unlike the zero scale of a new gtCustomDatum.
        /// </summary>
        private double m_scale_factor;
        private double m_latitude_sp1;
        private double m_latitude_sp2;

        public gtCustomGrid() {
            // A new grid owns one freshly built gtCustomDatum, whose initial reference count of 1
            // belongs to this grid. If any step throws, the finally block runs gtObject.Destroy on
            // the half-built object before the exception continues.
            bool fail = true;
            try {
                m_datum_inx = (short)Datum.CUSTOM_DATUM;
                m_custom_datum = new gtCustomDatum();
                m_algorithm = (int)Algorithm.TRANSVERSE_MERCATOR;
                m_false_easting = 0.0;
                m_false_northing = 0.0;
                m_longitude_of_origin = 0.0;
                m_latitude_of_origin = 0.0;
                m_scale_factor = 1.0;
                m_latitude_sp1 = 0.0;
                m_latitude_sp2 = 0.0;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        /// <summary>
        /// Makes a deep copy: the datum is cloned through the gtCustomDatum copy constructor
        /// instead of being shared. Changes to one grid's datum therefore never reach the other,
        /// and each datum has its own count of 1. a must not be null.
        /// </summary>
        public gtCustomGrid(gtCustomGrid a) {
            bool fail = true;
            try {
                m_datum_inx = a.m_datum_inx;
                gtCustomDatum copy;
                if(a.m_custom_datum != null) {
                    copy = new gtCustomDatum(a.m_custom_datum);
                } else {
                    copy = null;
                }
                m_custom_datum = copy;
                m_algorithm = a.m_algorithm;
                m_false_easting = a.m_false_easting;
                m_false_northing = a.m_false_northing;
                m_longitude_of_origin = a.m_longitude_of_origin;
                m_latitude_of_origin = a.m_latitude_of_origin;
                m_scale_factor = a.m_scale_factor;
                m_latitude_sp1 = a.m_latitude_sp1;
                m_latitude_sp2 = a.m_latitude_sp2;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        [return : MarshalAs(UnmanagedType.U1)]
        public unsafe bool Compare(gtCustomGrid v) {
            // As in every accessor, the error state is reset first, even when the comparison then
            // returns false.
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // The eight numeric fields are compared with exact ==. If any of them differs, or v is
            // null, the result is false and the datum is never looked at.
            if((v != null) && (m_algorithm == v.m_algorithm)
                && (m_false_easting == v.m_false_easting)
                && (m_false_northing == v.m_false_northing)
                && (m_longitude_of_origin == v.m_longitude_of_origin)
                && (m_latitude_of_origin == v.m_latitude_of_origin)
                && (m_scale_factor == v.m_scale_factor)
                && (m_latitude_sp1 == v.m_latitude_sp1)
                && (m_latitude_sp2 == v.m_latitude_sp2)) {
                // When this grid is on CUSTOM_DATUM, the result depends on the datum objects;
                // otherwise equal indices are enough.
                if(m_datum_inx == (short)Datum.CUSTOM_DATUM) {
                    if(m_custom_datum != null) {
                        // GetCustomDatum adds a reference for this caller, and it creates a zeroed
                        // datum on v if v had none, so v can change during Compare. The reference
                        // is released below. Destroy runs only if the release brings the count to
                        // 0, which cannot happen while v still holds its own reference: 1 goes to
                        // 2, then back to 1.
                        gtCustomDatum tmp_cd = v.GetCustomDatum();
                        bool same = m_custom_datum.Compare(tmp_cd);
                        if(tmp_cd != null) {
                            if(tmp_cd.ReleaseObject() == 0) {
                                tmp_cd.Destroy();
                            }
                        }
                        return same;
                    } else {
                        // There is no datum object here to compare, so a grid on CUSTOM_DATUM with
                        // a null datum never matches.
                        return false;
                    }
                } else {
                    return (m_datum_inx == v.m_datum_inx);
                }
            } else {
                return false;
            }
        }
        public unsafe short GetDatumInx() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_datum_inx;
        }
        public unsafe gtCustomDatum GetCustomDatum() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // A null datum is replaced on demand, so this getter returns an object rather than
            // null.
            if(m_custom_datum == null) {
                m_custom_datum = new gtCustomDatum();
            }
            if(m_custom_datum != null) {
                // The returned object carries an extra reference for the caller. The caller must
                // call ReleaseObject, and Destroy the object when that returns 0, as Compare does.
                // For example, a fresh datum at count 1 goes to 2 here and back to 1 on release.
                m_custom_datum.AddReference();
            }
            return m_custom_datum;
        }
        public unsafe void SetCustomDatum(gtCustomDatum v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // The new datum gains its reference before the old one is released. Passing in the
            // object already held is therefore harmless: its count goes 1 → 2 → 1 and it survives
            // instead of being destroyed.
            if(v != null) {
                v.AddReference();
            }
            if(m_custom_datum != null) {
                // The old datum is destroyed only if this grid held its last reference. If a
                // caller still holds one from GetCustomDatum, the datum stays alive for that
                // caller.
                if(m_custom_datum.ReleaseObject() == 0) {
                    if(m_custom_datum != null) {
                        m_custom_datum.Destroy();
                    }
                }
                m_custom_datum = null;
            }
            // The grid now shares v with the caller, and each owns one reference. Passing null
            // leaves the grid without a datum until GetCustomDatum creates one.
            m_custom_datum = v;
            // Setting any datum object, even null, switches the grid to CUSTOM_DATUM.
            m_datum_inx = (short)Datum.CUSTOM_DATUM;
        }
        public unsafe int GetAlgorithm() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_algorithm;
        }
        public unsafe void SetAlgorithm(int v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_algorithm = v;
        }
        public unsafe double GetFalseEasting() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_false_easting;
        }
        public unsafe double GetFalseNorthing() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_false_northing;
        }
        public unsafe void SetFalseEasting(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_false_easting = v;
        }
        public unsafe void SetFalseNorthing(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_false_northing = v;
        }
        /// <summary>
        /// Returns the stored radians; GetLongitudeOfOriginDecDeg converts the same field to
        /// degrees.
        /// </summary>
        public unsafe double GetLongitudeOfOriginRads() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_longitude_of_origin;
        }
        public unsafe double GetLatitudeOfOriginRads() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_latitude_of_origin;
        }
        public unsafe void SetLongitudeOfOriginRads(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_longitude_of_origin = v;
        }
        public unsafe void SetLatitudeOfOriginRads(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_latitude_of_origin = v;
        }
        public unsafe double GetLatitudeSP1Rads() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_latitude_sp1;
        }
        public unsafe double GetLatitudeSP2Rads() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_latitude_sp2;
        }
        public unsafe void SetLatitudeSP1Rads(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_latitude_sp1 = v;
        }
        public unsafe void SetLatitudeSP2Rads(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_latitude_sp2 = v;
        }
        public unsafe double GetLongitudeOfOriginDecDeg() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // Converts radians to degrees, so a stored π/4 reads as 45.0.
            return m_longitude_of_origin * 180.0 / Math.PI;
        }
        public unsafe double GetLatitudeOfOriginDecDeg() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_latitude_of_origin * 180.0 / Math.PI;
        }
        public unsafe void SetLongitudeOfOriginDecDeg(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // Converts degrees to radians: -90 is stored as -π/2, about -1.5708. There is no range
            // check, so 400 degrees is kept as about 6.98 radians.
            m_longitude_of_origin = v * Math.PI / 180.0;
        }
        public unsafe void SetLatitudeOfOriginDecDeg(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_latitude_of_origin = v * Math.PI / 180.0;
        }
        public unsafe double GetLatitudeSP1DecDeg() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // Uses the same radian-to-degree conversion as the origin getters, applied to the SP1
            // latitude.
            return m_latitude_sp1 * 180.0 / Math.PI;
        }
        public unsafe double GetLatitudeSP2DecDeg() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_latitude_sp2 * 180.0 / Math.PI;
        }
        public unsafe void SetLatitudeSP1DecDeg(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // Uses the same degree-to-radian conversion as the origin setters, with no range
            // check.
            m_latitude_sp1 = v * Math.PI / 180.0;
        }
        public unsafe void SetLatitudeSP2DecDeg(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_latitude_sp2 = v * Math.PI / 180.0;
        }
        public unsafe double GetScaleFactor() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_scale_factor;
        }
        /// <summary>
        /// Stored without validation, so zero or negative values are kept as given.
        /// </summary>
        public unsafe void SetScaleFactor(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_scale_factor = v;
        }
        /// <summary>
        /// Suppresses finalization and runs the OnFinalize chain. A call through a gtObject
        /// reference reaches gtObject.Destroy instead, which performs the same two steps.
        /// </summary>
        public new void Destroy() {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
