// gtCustomDatum.cs

namespace GpsToolsNET {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Stores nine double parameters of a user-defined datum: an axis length, a non-negative E2
    /// value, three deltas, three rotations and a scale factor. A new instance starts with all of
    /// them at zero, or copies them from another instance. Every accessor first resets the error
    /// state inherited from gtError: the number is set to zero and any description is passed to
    /// Module1.delete and nulled. Rotations are held in radians, and the Seconds accessors convert
    /// to or from arcseconds on each call, so the two views of a rotation always agree. Compare
    /// tests exact equality of all nine fields.
    /// </summary>
    class gtCustomDatum : gtObject {
        /// <summary>
        /// Kept exactly as SetSemiMajorAxis receives it, with no range check, and zero until set.
        /// </summary>
        private double m_semi_major_axis;
        /// <summary>
        /// Kept non-negative, because SetE2 stores the absolute value of its argument.
        /// </summary>
        private double m_e2;
        private double m_delta_x;
        private double m_delta_y;
        private double m_delta_z;
        /// <summary>
        /// All three rotations are always stored in radians, and only the accessors deal in
        /// arcseconds.
        /// </summary>
        private double m_rot_x;
        private double m_rot_y;
        private double m_rot_z;
        /// <summary>
        /// Starts at 0.0 rather than 1.0, so a new instance has a zero scale factor until
        /// SetScaleFactor is called.
        /// </summary>
        private double m_scale;

        public gtCustomDatum() {
            // fail stays true until the last assignment has run. If anything throws first, the
            // finally block calls Destroy through a gtObject cast, because this class hides that
            // method with its own new Destroy. Finalization is then suppressed and OnFinalize runs
            // before the exception continues.
            bool fail = true;
            try {
                m_semi_major_axis = 0.0;
                m_e2 = 0.0;
                m_delta_x = 0.0;
                m_delta_y = 0.0;
                m_delta_z = 0.0;
                m_rot_x = 0.0;
                m_rot_y = 0.0;
                m_rot_z = 0.0;
                m_scale = 0.0;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        /// <summary>
        /// Copies all nine fields from a, so a must not be null. The copy gets its own reference
        /// count of 1 from gtObject, independent of the count on a.
        /// </summary>
        public gtCustomDatum(gtCustomDatum a) {
            bool fail = true;
            try {
                m_semi_major_axis = a.m_semi_major_axis;
                m_e2 = a.m_e2;
                m_delta_x = a.m_delta_x;
                m_delta_y = a.m_delta_y;
                m_delta_z = a.m_delta_z;
                m_rot_x = a.m_rot_x;
                m_rot_y = a.m_rot_y;
                m_rot_z = a.m_rot_z;
                m_scale = a.m_scale;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        [return : MarshalAs(UnmanagedType.U1)]
        public unsafe bool Compare(gtCustomDatum v) {
            // The error state is reset before comparing, so a false result still leaves the error
            // number at zero.
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // Each field must match with == and no tolerance, so 6378137.0 against 6378137.0000001
            // gives false. A null v gives false instead of throwing.
            if((v != null) && (m_semi_major_axis == v.m_semi_major_axis)
                && (m_e2 == v.m_e2)
                && (m_delta_x == v.m_delta_x)
                && (m_delta_y == v.m_delta_y)
                && (m_delta_z == v.m_delta_z)
                && (m_rot_x == v.m_rot_x)
                && (m_rot_y == v.m_rot_y)
                && (m_rot_z == v.m_rot_z)
                && (m_scale == v.m_scale)) {
                return true;
            }
            return false;
        }
        public unsafe double GetSemiMajorAxis() {
            // Even a plain read clears the error state, so reading any value after a failed call
            // erases that call's error number and description.
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_semi_major_axis;
        }
        public unsafe void SetSemiMajorAxis(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // No validation takes place: zero, negative or any other double is stored as given.
            m_semi_major_axis = v;
        }
        public unsafe double GetE2() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_e2;
        }
        public unsafe void SetE2(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }

            // A negative input is flipped rather than rejected: SetE2(-0.0067) stores 0.0067, and
            // GetE2 then returns 0.0067.
            double abs;
            if(v < 0.0) {
                abs = -v;
            } else {
                abs = v;
            }
            m_e2 = abs;
        }
        public unsafe double GetDeltaX() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // The deltas are returned and stored exactly as given, with no unit conversion.
            return m_delta_x;
        }
        public unsafe double GetDeltaY() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_delta_y;
        }
        public unsafe double GetDeltaZ() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_delta_z;
        }
        public unsafe void SetDeltaX(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_delta_x = v;
        }
        public unsafe void SetDeltaY(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_delta_y = v;
        }
        public unsafe void SetDeltaZ(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_delta_z = v;
        }
        /// <summary>
        /// Returns the stored radians unchanged; GetRotXSeconds gives the same angle in arcseconds.
        /// </summary>
        public unsafe double GetRotXRads() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_rot_x;
        }
        public unsafe double GetRotYRads() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_rot_y;
        }
        public unsafe double GetRotZRads() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_rot_z;
        }
        public unsafe void SetRotXRads(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // Takes radians directly with no normalisation, so a value of 2π is kept as 2π.
            m_rot_x = v;
        }
        public unsafe void SetRotYRads(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_rot_y = v;
        }
        public unsafe void SetRotZRads(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_rot_z = v;
        }
        public unsafe double GetRotXSeconds() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // There are 648000 arcseconds in π radians (180 degrees × 3600), so a stored 1.0
            // radian reads as about 206264.8 arcseconds.
            return m_rot_x * 648000.0 / Math.PI;
        }
        public unsafe double GetRotYSeconds() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_rot_y * 648000.0 / Math.PI;
        }
        public unsafe double GetRotZSeconds() {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            return m_rot_z * 648000.0 / Math.PI;
        }
        public unsafe void SetRotXSeconds(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // This is the inverse of GetRotXSeconds: SetRotXSeconds(1.0) stores π/648000, about
            // 4.848e-6 radians. A round trip can differ in the last bits because of floating-point
            // rounding.
            m_rot_x = v * Math.PI / 648000.0;
        }
        public unsafe void SetRotYSeconds(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            // Uses the same arcsecond-to-radian conversion as the X rotation.
            m_rot_y = v * Math.PI / 648000.0;
        }
        public unsafe void SetRotZSeconds(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_rot_z = v * Math.PI / 648000.0;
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
            return m_scale;
        }
        public unsafe void SetScaleFactor(double v) {
            m_err_num = 0;
            {
                void* desc = m_err_desc;
                if(desc != null) {
                    Module1.delete(desc);
                    m_err_desc = null;
                }
            }
            m_scale = v;
        }
        /// <summary>
        /// Hides gtObject.Destroy with identical steps. Finalization is suppressed and the virtual
        /// OnFinalize chain runs, which goes through gtObject to Close and then the gtError
        /// cleanup.
        /// </summary>
        public new void Destroy() {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
