using System;
using System.Runtime.InteropServices;

namespace GpsToolsNET
{
    /// <summary>
    /// The settings and the waiting read that the public NmeaParser hands to the engine.
    /// </summary>
    partial class gtEngine
    {

//======================================================================
//  Symbol Setters and Getters

        public void SetNoEvents([MarshalAs(UnmanagedType.U1)]bool v)
        {
            m_clear_err();
            m_no_events = v;
        }


        /// <summary>
        /// Port and baud rate are used by the next SetPortEnabled(true). Port 0 autodetects and -1
        /// asks for the gate service.
        /// </summary>
        public void SetComPort(short v)
        {
            m_clear_err();
            m_com_port = v;
        }


        public short GetComPort()
        {
            m_clear_err();
            return m_com_port;
        }


        public void SetBaudRate(int v)
        {
            m_clear_err();
            m_baud_rate = v;
        }


        public int GetBaudRate()
        {
            m_clear_err();
            return m_baud_rate;
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetPortEnabled()
        {
            m_clear_err();
            return m_port_enabled != 0;
        }


        /// <summary>
        /// The datum of the positions in fixes and sentences built after this call.
        /// </summary>
        public void SetGpsDatum(short v)
        {
            m_clear_err();
            m_datum_inx = v;
        }


        /// <summary>
        /// Sets the interval of one event kind, chosen by its NmeaEvent code. Other codes have no
        /// interval and are ignored.
        /// </summary>
        public void EventInterval(int interval, int event_type)
        {
            m_clear_err();
            switch (event_type)
            {
                case (int)NmeaEvent.GPS_GPSFIX:
                    m_gpsfix_interval = interval;
                    break;

                case (int)NmeaEvent.GPS_MOVEMENT:
                    m_movement_interval = interval;
                    break;

                case (int)NmeaEvent.GPS_SATELLITES:
                    m_satellites_interval = interval;
                    break;

                case (int)NmeaEvent.GPS_QUALITY:
                    m_quality_interval = interval;
                    break;
            }
        }


//======================================================================
//  Waiting reads (events disabled)

        /// <summary>
        /// Waits up to timeout ms for the next fix of at least fix_type, which m_GpsFix stores
        /// when events are disabled. Returns it with one added reference, or null on timeout.
        /// </summary>
        public gtGpsFix GetGpsFix(int timeout, short fix_type)
        {
            gtGpsFix gpsfix = null;

            m_clear_err();

// arm the waiter event

            EnterLock();
            m_expected_fix_type = fix_type;
            // Made once and kept, because m_GpsFix sets it after leaving the lock.
            if (m_gps_fix_event == null)
                m_gps_fix_event = new gtEvent();
            m_gps_fix_event.Reset();
            ExitLock();

// wait for the fix

            if (m_gps_fix_event.WaitTimeout(timeout) == true)
            {
                EnterLock();
                gpsfix = m_last_gpsfix;
                if (gpsfix != null)
                    gpsfix.AddReference();
                ExitLock();
            }
            return gpsfix;
        }
    }
}
