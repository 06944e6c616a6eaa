using System;

namespace GpsToolsNET
{
    /// <summary>
    /// A UTC time from NMEA fields: hhmmss[.sss] and, from RMC, ddmmyy. A time without a date
    /// keeps the date of DateTime's first day until SetDate gives it one.
    /// </summary>
    class gtDateTime : gtObject
    {
        private DateTime m_date_time;
        private bool m_has_date;

        /// <summary>
        /// A null or empty field gives midnight.
        /// </summary>
        public gtDateTime(gtString time)
        {
            m_date_time = new DateTime(0, DateTimeKind.Utc) + m_parse_time(time);
            m_has_date = false;
        }
        /// <summary>
        /// RMC: field 9 (ddmmyy) and field 1 (hhmmss[.sss]). Years 80 to 99 are 19xx, the rest
        /// 20xx. A null, empty or impossible date leaves the time without a date.
        /// </summary>
        public gtDateTime(gtString date, gtString time)
        {
            m_date_time = new DateTime(0, DateTimeKind.Utc) + m_parse_time(time);
            m_has_date = false;
            if (date != null && date.Len() >= 6)
            {
                int ddmmyy = date.ToInt();
                int day = ddmmyy / 10000;
                int month = (ddmmyy / 100) % 100;
                int year = ddmmyy % 100;
                year += (year >= 80) ? 1900 : 2000;
                if (month >= 1 && month <= 12 && day >= 1 && day <= DateTime.DaysInMonth(year, month))
                {
                    m_date_time = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc) + m_date_time.TimeOfDay;
                    m_has_date = true;
                }
            }
        }
        public DateTime GetDateTimeNET()
        {
            return m_date_time;
        }
        public bool HasDate()
        {
            return m_has_date;
        }
        /// <summary>
        /// Gives a time-only value the date of other (used for GGA and GLL, which carry no date).
        /// </summary>
        public void SetDate(gtDateTime other)
        {
            if (other != null && other.m_has_date)
            {
                m_date_time = other.m_date_time.Date + m_date_time.TimeOfDay;
                m_has_date = true;
            }
        }
        /// <summary>
        /// Whole seconds from 'from' to 'to' (negative when 'to' is earlier).
        /// </summary>
        public static int DiffSeconds(gtDateTime from, gtDateTime to)
        {
            return (int)(to.m_date_time - from.m_date_time).TotalSeconds;
        }
        /// <summary>
        /// Millisecond tick count of the machine; it wraps, so only differences count.
        /// </summary>
        public static uint Ticks()
        {
            return (uint)Environment.TickCount;
        }
        /// <summary>
        /// hhmmss[.sss]; a field that is null, empty or out of range gives zero.
        /// </summary>
        private static TimeSpan m_parse_time(gtString time)
        {
            if (time == null || time.Len() < 6)
                return TimeSpan.Zero;
            double v = time.ToDouble();
            int hhmmss = (int)v;
            int hours = hhmmss / 10000;
            int minutes = (hhmmss / 100) % 100;
            double seconds = v - (hhmmss / 100) * 100;
            if (hours > 23 || minutes > 59 || seconds >= 60.0 || seconds < 0.0)
                return TimeSpan.Zero;
            return new TimeSpan(hours, minutes, 0) + TimeSpan.FromMilliseconds(Math.Round(seconds * 1000.0));
        }
    }
}
