/*
 * Holds the fields of an NMEA RMC record: validity flag, ground speed, heading, magnetic
 * variation, UTC time and position. SetSentence fills them by parsing a GPRMC sentence, whose
 * fields it reads by their standard NMEA positions. Ground speed is kept in knots and converted on
 * the way in and out by a format code. Every setter that changes a value marks m_sentence_dirty.
 * The UTC object and the sentence are shared through reference counting, while the position is
 * passed through gtPosition.Copy except in GetPositionNoCopy.
 */
using System;
using System.Data;
namespace GpsToolsNET
{
    class gtNmeaRMC : gtObject
    {
        /// <summary>
        /// Ground speed in knots, the unit of RMC field 7; GetGroundSpeed and SetGroundSpeed
        /// convert from and to the other formats.
        /// </summary>
        private double m_ground_speed;
        private bool m_valid;
        private double m_heading;
        private double m_magnetic_variation;
        private gtPosition m_position;
        private gtDateTime m_utc;
        private gtNmeaSentence m_sentence;
        /// <summary>
        /// Set to true by every setter that changes a value, and by Close and m_init.
        /// </summary>
        private bool m_sentence_dirty;
        /// <summary>
        /// If m_init or SetSentence throws, constructed stays false and the finally block calls Destroy on
        /// the half-built object before the exception leaves the constructor.
        /// </summary>
        public gtNmeaRMC(gtNmeaSentence p_sentence, short datum_inx)
        {
            bool constructed = false;
            try
            {
                m_init();
                SetSentence(p_sentence, datum_inx);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Builds an empty record with the defaults from m_init and no sentence.
        /// </summary>
        public gtNmeaRMC()
        {
            bool constructed = false;
            try
            {
                m_init();
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Releases the position, the UTC object and the sentence, each destroyed only when this
        /// was its last reference, then resets the numbers and marks the record invalid.
        /// SetSentence relies on this to clear old data before parsing a new sentence.
        /// </summary>
        public override void Close()
        {
            gtPosition oldpos3;
            if (m_position != null)
            {
                if (m_position.ReleaseObject() == 0)
                {
                    oldpos3 = m_position;
                    if (oldpos3 != null)
                    {
                        oldpos3.DisposePosition();
                    }
                }
                m_position = null;
            }
            gtDateTime oldpos2;
            if (m_utc != null)
            {
                if (m_utc.ReleaseObject() == 0)
                {
                    oldpos2 = m_utc;
                    if (oldpos2 != null)
                    {
                        oldpos2.Destroy();
                    }
                }
                m_utc = null;
            }
            gtNmeaSentence oldpos1;
            if (m_sentence != null)
            {
                if (m_sentence.ReleaseObject() == 0)
                {
                    oldpos1 = m_sentence;
                    if (oldpos1 != null)
                    {
                        oldpos1.Destroy();
                    }
                }
                m_sentence = null;
            }
            m_valid = false;
            m_ground_speed = 0.0;
            m_heading = 0.0;
            m_magnetic_variation = 0.0;
            m_sentence_dirty = true;
        }
        /// <summary>
        /// Format 1 gives metres per second, 2 kilometres per hour and 3 miles per hour; 0 or any
        /// other code returns knots unchanged. For example, 10 knots with format 2 gives 10 *
        /// 1.852, about 18.52.
        /// </summary>
        public double GetGroundSpeed(int frm)
        {
            double rf;
            double speed = m_ground_speed;
            rf = speed;
            switch (frm)
            {
                case 1:
                    {
                        rf = (speed * 0.51444341959472);
                        break;
                    }
                case 2:
                    {
                        rf = (speed * 1.85199631054099);
                        break;
                    }
                case 3:
                    {
                        rf = (speed * 1.1507771555);
                        break;
                    }
            }
            return (rf);
        }
        /// <summary>
        /// This is the inverse of GetGroundSpeed. For example, 36 in format 2 stores 36 / 1.852,
        /// about 19.44 knots. A code other than 0 to 3 leaves new_speed at 0, so the stored speed
        /// becomes 0.
        /// </summary>
        public void SetGroundSpeed(double speed, int frm)
        {
            m_clear_err();
            double new_speed = 0.0;
            switch (frm)
            {
                case 0:
                    {
                        new_speed = speed;
                        break;
                    }
                case 1:
                    {
                        new_speed = (speed / 0.51444341959472);
                        break;
                    }
                case 2:
                    {
                        new_speed = (speed / 1.85199631054099);
                        break;
                    }
                case 3:
                    {
                        new_speed = (speed / 1.1507771555);
                        break;
                    }
            }
            m_ground_speed = new_speed;
            m_sentence_dirty = true;
        }
        /// <summary>
        /// The components are treated as metres per second, since their magnitude is divided by
        /// 0.51444 to store knots. For example, east 3 and north 4 give 5 m/s, about 9.72 knots.
        /// </summary>
        public void SetVelocity(double east, double north)
        {
            m_clear_err();
            double speed = System.Math.Sqrt((east * east) + (north * north));
            m_clear_err();
            m_ground_speed = (speed / 0.51444341959472);
            m_sentence_dirty = true;
            // A zero velocity has no direction, so the heading is set to 0.
            if ((north == 0.0d & east == 0.0d))
            {
                m_clear_err();
                if (m_heading != 0.0)
                {
                    m_heading = 0.0;
                    m_sentence_dirty = true;
                }
            }
            else
            {
                // Subtracting the math angle, measured anticlockwise from east, from pi/2 gives a
                // compass bearing, measured clockwise from north. For example, east 1 and north 0
                // give pi/2, which is 90 degrees. East -1 and north 0 give -pi/2, which adding
                // 2*pi turns into 270 degrees, so the result lies in 0 to 360.
                double tmp_heading = (1.5707963267948966 - System.Math.Atan2(north, east));
                if (tmp_heading < 0.0)
                {
                    tmp_heading = (tmp_heading + 6.2831853071795862);
                }
                double hd = ((tmp_heading * 180.0) / System.Math.PI);
                m_clear_err();
                if (m_heading != hd)
                {
                    m_heading = hd;
                    m_sentence_dirty = true;
                }
            }
        }
        /// <summary>
        /// Returns the stored object with one reference added, which the caller must release, or
        /// null.
        /// </summary>
        public gtDateTime GetUTC()
        {
            if (m_utc != null)
            {
                m_utc.AddReference();
            }
            return m_utc;
        }
        /// <summary>
        /// The new reference is added before the old one is released, so passing the object already
        /// held does not let its count reach zero and destroy it.
        /// </summary>
        public void SetUTC(gtDateTime date_time)
        {
            if (date_time != null)
            {
                date_time.AddReference();
            }
            gtDateTime oldpos1;
            if (m_utc != null)
            {
                if (m_utc.ReleaseObject() == 0)
                {
                    oldpos1 = m_utc;
                    if (oldpos1 != null)
                    {
                        oldpos1.Destroy();
                    }
                }
                m_utc = null;
            }
            m_utc = date_time;
            m_sentence_dirty = true;
        }
        public bool GetValid()
        {
            return (m_valid);
        }
        /// <summary>
        /// The dirty flag is set only when the value actually changes, as with the heading and the
        /// variation.
        /// </summary>
        public void SetValid(bool valid)
        {
            if (m_valid != valid)
            {
                m_valid = valid;
                m_sentence_dirty = true;
            }
        }
        public double GetHeading()
        {
            return (m_heading);
        }
        /// <summary>
        /// The heading is in degrees, as stored by SetVelocity and as read from RMC field 8.
        /// </summary>
        public void SetHeading(double heading)
        {
            m_clear_err();
            if (m_heading != heading)
            {
                m_heading = heading;
                m_sentence_dirty = true;
            }
        }
        public double GetMagneticVariation()
        {
            return (m_magnetic_variation);
        }
        public void SetMagneticVariation(double variation)
        {
            m_clear_err();
            if (m_magnetic_variation != variation)
            {
                m_magnetic_variation = variation;
                m_sentence_dirty = true;
            }
        }
        /// <summary>
        /// Returns the result of m_position.Copy rather than the stored object, so no reference to
        /// the stored position is handed out. GetPositionNoCopy returns the stored object itself
        /// with an added reference.
        /// </summary>
        public gtPosition GetPosition()
        {
            gtPosition rf;
            if (m_position != null)
            {
                rf = m_position.Copy();
            }
            else
            {
                rf = null;
            }
            return (rf);
        }
        public gtPosition GetPositionNoCopy()
        {
            if (m_position != null)
            {
                m_position.AddReference();
            }
            return (m_position);
        }
        /// <summary>
        /// The old position is released, with DisposePosition when this was its last reference, and
        /// the result of position.Copy is stored. A null argument leaves the record without a
        /// position.
        /// </summary>
        public void SetPosition(gtPosition position)
        {
            m_clear_err();
            gtPosition oldpos1;
            if (m_position != null)
            {
                if (m_position.ReleaseObject() == 0)
                {
                    oldpos1 = m_position;
                    if (oldpos1 != null)
                    {
                        oldpos1.DisposePosition();
                    }
                }
                m_position = null;
            }
            if (position != null)
            {
                m_position = position.Copy();
            }
            m_sentence_dirty = true;
        }
        /// <summary>
        /// Nothing changes unless the sentence is a GPRMC sentence. Close has already released the
        /// old sentence and set it to null, so the release block below finds nothing to release.
        /// </summary>
        public void SetSentence(gtNmeaSentence sentence, int datum_inx)
        {
            if (sentence != null)
            {
                if (sentence.GetCmd() == (int)NmeaCmd.GPRMC)
                {
                    // The reference is added before Close releases the old sentence, for the
                    // same reason as in SetUTC.
                    sentence.AddReference();
                    Close();
                    gtNmeaSentence oldpos1;
                    if (m_sentence != null)
                    {
                        if (m_sentence.ReleaseObject() == 0)
                        {
                            oldpos1 = m_sentence;
                            if (oldpos1 != null)
                            {
                                oldpos1.Destroy();
                            }
                        }
                        m_sentence = null;
                    }
                    m_sentence = sentence;
                    // Every string returned by GetField is released once its value is read.
                    gtString status = m_sentence.GetField(2);
                    if (status != null)
                    {
                        // Status field 2 holds 'A' (65) for a valid fix.
                        m_valid = (status.GetChar(0) == 65);
                        if (status.ReleaseObject() == 0)
                        {
                            status.Destroy();
                        }
                    }
                    // Field 7 is the speed in knots and field 8 the course in degrees, so both are
                    // stored as read.
                    gtString speed = m_sentence.GetField(7);
                    if (speed != null)
                    {
                        m_ground_speed = speed.ToDouble();
                        if (speed.ReleaseObject() == 0)
                        {
                            speed.Destroy();
                        }
                    }
                    gtString heading = m_sentence.GetField(8);
                    if (heading != null)
                    {
                        m_heading = heading.ToDouble();
                        if (heading.ReleaseObject() == 0)
                        {
                            heading.Destroy();
                        }
                    }
                    gtString variation = m_sentence.GetField(10);
                    if (variation != null)
                    {
                        m_magnetic_variation = variation.ToDouble();
                        if (variation.ReleaseObject() == 0)
                        {
                            variation.Destroy();
                        }
                    }
                    gtString mag_var = m_sentence.GetField(11);
                    if (mag_var != null)
                    {
                        // A 'W' (87) in field 11 makes the variation negative; for example "3.1"
                        // with "W" is stored as -3.1.
                        if (mag_var.GetChar(0) == 87)
                        {
                            m_magnetic_variation = -m_magnetic_variation;
                        }
                        if (mag_var.ReleaseObject() == 0)
                        {
                            mag_var.Destroy();
                        }
                    }
                    gtString date = m_sentence.GetField(9);
                    gtString time = m_sentence.GetField(1);
                    // Field 9 holds the date and field 1 the time; the new gtDateTime is owned by
                    // this record.
                    m_utc = new gtDateTime(date, time);
                    if (date != null)
                    {
                        if (date.ReleaseObject() == 0)
                        {
                            date.Destroy();
                        }
                    }
                    if (time != null)
                    {
                        if (time.ReleaseObject() == 0)
                        {
                            time.Destroy();
                        }
                    }
                    gtString lat = m_sentence.GetField(3);
                    gtString lon = m_sentence.GetField(5);
                    gtString ns = m_sentence.GetField(4);
                    gtString ew = m_sentence.GetField(6);
                    // Latitude and longitude come from fields 3 and 5, their hemisphere letters
                    // from fields 4 and 6, and datum_inx is narrowed to short.
                    m_position = new gtPosition(lat, lon, ns, ew, null, null, (short)datum_inx);
                    if (lat != null)
                    {
                        if (lat.ReleaseObject() == 0)
                        {
                            lat.Destroy();
                        }
                    }
                    if (lon != null)
                    {
                        if (lon.ReleaseObject() == 0)
                        {
                            lon.Destroy();
                        }
                    }
                    if (ns != null)
                    {
                        if (ns.ReleaseObject() == 0)
                        {
                            ns.Destroy();
                        }
                    }
                    if (ew != null)
                    {
                        if (ew.ReleaseObject() == 0)
                        {
                            ew.Destroy();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets the defaults without releasing anything, so it is called only from the
        /// constructors, before any object is held.
        /// </summary>
        void m_init()
        {
            m_valid = false;
            m_ground_speed = 0.0d;
            m_heading = 0.0d;
            m_magnetic_variation = 0.0d;
            m_utc = null;
            m_position = null;
            m_sentence = null;
            m_sentence_dirty = true;
        }
        /// <summary>
        /// Turns a math angle in radians into a compass bearing in degrees, the same way as
        /// SetVelocity. For example, 0 gives 90 and pi gives 270.
        /// </summary>
        double m_trig_to_bearing(double v)
        {
            v = (1.5707963267948966 - v);
            if (v < 0)
            {
                v = (v + 6.2831853071795862);
            }
            return ((v * 180) / System.Math.PI);
        }
        public void gtNmeaRMC_release()
        {
            System.GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
