using System;

namespace GpsToolsNET
{
    /// <summary>
    /// A fix built from one RMC, GLL or GGA sentence: fix type, UTC time and position. GGA and GLL
    /// carry no date, so it comes from the last UTC; RMC and GLL carry no altitude, so it comes
    /// from the last (GGA) position.
    /// </summary>
    class gtGpsFix : gtObject
    {
        private int m_fix_type;
        private gtDateTime m_utc;
        private gtPosition m_position;

        public gtGpsFix(gtNmeaSentence sentence, short datum_inx, gtPosition last_position, gtDateTime last_utc)
        {
            bool constructed = false;
            try
            {
                m_fix_type = 0;
                m_utc = null;
                m_position = null;
                switch (sentence.GetCmd())
                {
                    case (int)NmeaCmd.GPRMC:
                        {
                            gtNmeaRMC rmc = new gtNmeaRMC(sentence, datum_inx);
                            m_fix_type = rmc.GetValid() ? 1 : 0;
                            m_utc = rmc.GetUTC();
                            m_position = rmc.GetPositionNoCopy();
                            if (rmc.ReleaseObject() == 0)
                                rmc.Destroy();
                            break;
                        }
                    case (int)NmeaCmd.GPGLL:
                        {
                            gtNmeaGLL gll = new gtNmeaGLL(sentence, datum_inx);
                            m_fix_type = gll.GetValid() ? 1 : 0;
                            m_utc = gll.GetUTC();
                            m_position = gll.GetPositionNoCopy();
                            if (gll.ReleaseObject() == 0)
                                gll.Destroy();
                            break;
                        }
                    case (int)NmeaCmd.GPGGA:
                        {
                            gtNmeaGGA gga = new gtNmeaGGA(sentence, datum_inx);
                            // Field 6 is the fix quality: 0 none, 1 GPS, 2 DGPS, ...
                            gtString quality = sentence.GetField(6);
                            if (quality != null)
                            {
                                m_fix_type = quality.ToInt();
                                if (quality.ReleaseObject() == 0)
                                    quality.Destroy();
                            }
                            m_utc = gga.GetUTC();
                            m_position = gga.GetPositionNoCopy();
                            if (gga.ReleaseObject() == 0)
                                gga.Destroy();
                            break;
                        }
                }
                if (m_utc != null && !m_utc.HasDate())
                    m_utc.SetDate(last_utc);
                if (m_position != null && last_position != null && sentence.GetCmd() != (int)NmeaCmd.GPGGA)
                    m_position.SetAltitude(last_position.GetAltitude(0), 0);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    Destroy();
            }
        }
        public override void Close()
        {
            if (m_utc != null && m_utc.ReleaseObject() == 0)
                m_utc.Destroy();
            m_utc = null;
            if (m_position != null && m_position.ReleaseObject() == 0)
                m_position.DisposePosition();
            m_position = null;
            m_fix_type = 0;
        }
        /// <summary>
        /// 0 means no fix; above 0 the GGA fix quality, or 1 for a valid RMC or GLL.
        /// </summary>
        public int GetFixType()
        {
            return m_fix_type;
        }
        /// <summary>
        /// The caller gets a new reference and must release it.
        /// </summary>
        public gtDateTime GetUTC()
        {
            if (m_utc != null)
                m_utc.AddReference();
            return m_utc;
        }
        /// <summary>
        /// An independent copy; GetPositionNoCopy shares the held object with an added reference.
        /// </summary>
        public gtPosition GetPosition()
        {
            return m_position != null ? m_position.Copy() : null;
        }
        public gtPosition GetPositionNoCopy()
        {
            if (m_position != null)
                m_position.AddReference();
            return m_position;
        }
    }
}
