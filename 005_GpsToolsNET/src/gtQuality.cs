/*
 * Holds the horizontal, vertical and position dilution of precision of a GPS fix. It reads them
 * from fields 16, 17 and 15 of a GPGSA sentence and writes them back into those fields. An object
 * can be built empty, copied from another one or read from a sentence, and each value can also be
 * read and set on its own.
 */
using System;
using System.Data;
namespace GpsToolsNET
{
    class gtQuality : gtObject
    {
        private double m_HDOP;
        private double m_VDOP;
        private double m_PDOP;
        public gtQuality()
        {
            bool constructed = false;
            try
            {
                m_HDOP = 0.0;
                m_VDOP = 0.0;
                m_PDOP = 0.0;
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
        /// other must not be null; a null makes the first line throw, and the finally block then
        /// calls Destroy.
        /// </summary>
        public gtQuality(gtQuality other)
        {
            bool constructed = false;
            try
            {
                // m_clear_err is called on the source object, not on this one, before each of its
                // values is read.
                other.m_clear_err();
                m_HDOP = other.m_HDOP;
                other.m_clear_err();
                m_VDOP = other.m_VDOP;
                other.m_clear_err();
                m_PDOP = other.m_PDOP;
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
        /// A sentence with any other command leaves all three values at 0, and a missing field
        /// leaves its own value at 0. A null sentence throws on GetCmd, and the finally block then
        /// calls Destroy.
        /// </summary>
        public gtQuality(gtNmeaSentence p_sentence)
        {
            bool constructed = false;
            try
            {
                m_PDOP = 0.0;
                m_VDOP = 0.0;
                m_HDOP = 0.0;
                if (p_sentence.GetCmd() == (int)NmeaCmd.GPGSA)
                {
                    // In a GSA sentence, field 15 is PDOP, 16 HDOP and 17 VDOP.
                    gtString hdop = p_sentence.GetField(16);
                    if (hdop != null)
                    {
                        m_HDOP = hdop.ToDouble();
                        if (hdop.ReleaseObject() == 0)
                        {
                            hdop.Destroy();
                        }
                    }
                    gtString vdop = p_sentence.GetField(17);
                    if (vdop != null)
                    {
                        m_VDOP = vdop.ToDouble();
                        if (vdop.ReleaseObject() == 0)
                        {
                            vdop.Destroy();
                        }
                    }
                    gtString pdop = p_sentence.GetField(15);
                    if (pdop != null)
                    {
                        m_PDOP = pdop.ToDouble();
                        if (pdop.ReleaseObject() == 0)
                        {
                            pdop.Destroy();
                        }
                    }
                    constructed = true;
                }
                else
                {
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public double GetHDOP()
        {
            m_clear_err();
            return (m_HDOP);
        }
        public double GetVDOP()
        {
            m_clear_err();
            return (m_VDOP);
        }
        public double GetPDOP()
        {
            m_clear_err();
            return (m_PDOP);
        }
        public void SetHDOP(double v)
        {
            m_clear_err();
            m_HDOP = v;
        }
        public void SetVDOP(double v)
        {
            m_clear_err();
            m_VDOP = v;
        }
        public void SetPDOP(double v)
        {
            m_clear_err();
            m_PDOP = v;
        }
        /// <summary>
        /// Writes the three values into the given sentence only if it is a GPGSA sentence; null or
        /// another command leaves it unchanged. Each value is turned into a temporary gtString, and
        /// that string is released after SetField.
        /// </summary>
        public void GetSentence(gtNmeaSentence to_build)
        {
            m_clear_err();
            if (to_build != null)
            {
                if (to_build.GetCmd() == (int)NmeaCmd.GPGSA)
                {
                    gtString hdop_tmp = new gtString(m_HDOP, 1);
                    to_build.SetField(16, hdop_tmp);
                    if (hdop_tmp != null)
                    {
                        if (hdop_tmp.ReleaseObject() == 0)
                        {
                            hdop_tmp.Destroy();
                        }
                    }
                    gtString vdop_tmp = new gtString(m_VDOP, 1);
                    to_build.SetField(17, vdop_tmp);
                    if (vdop_tmp != null)
                    {
                        if (vdop_tmp.ReleaseObject() == 0)
                        {
                            vdop_tmp.Destroy();
                        }
                    }
                    gtString pdop_tmp = new gtString(m_PDOP, 1);
                    to_build.SetField(15, pdop_tmp);
                    if (pdop_tmp != null)
                    {
                        if (pdop_tmp.ReleaseObject() == 0)
                        {
                            pdop_tmp.Destroy();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// SuppressFinalize comes before OnFinalize, so the garbage collector does not also run
        /// this object's finalizer afterward.
        /// </summary>
        public void gtQuality_release()
        {
            System.GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
