/*
 * Holds and exposes a snapshot of serial link state: baud rate, port number, and the RTCM, fix and
 * NMEA flags. gtComStatus stores the values with plain getters and setters, and its Close override
 * only resets them to zero and false. ComStatus wraps one gtComStatus and offers the values as
 * read-only properties, each followed by m_check_err.
 */
using System;

namespace GpsToolsNET
{
internal class gtComStatus : gtObject
{
    /// <summary>
    /// Copies every field from other. A null other falls back to Close, giving the same zeroed
    /// state as the default constructor.
    /// </summary>
    public gtComStatus(gtComStatus other)
    {
        bool constructed = false;
        try
        {
            if (other != null)
            {
                m_baud_rate = other.m_baud_rate;
                m_com_port = other.m_com_port;
                m_rtcm = other.m_rtcm;
                m_valid_fix = other.m_valid_fix;
                m_valid_nmea = other.m_valid_nmea;
                constructed = true;

                return;
            }
            Close();
            constructed = true;
            return;
        }
        finally
        {
            if (!constructed) {
                Destroy();
            }
        }
    }

    public gtComStatus()
    {
        bool constructed = false;
        try
        {
            Close();
            constructed = true;

            return;
        }
        finally
        {
            if (!constructed) {
                Destroy();
            }
        }
    }

    /// <summary>
    /// Resets only the stored fields; nothing in this method touches a port.
    /// </summary>
    public override void Close()
    {
        m_baud_rate = 0;
        m_com_port = 0;
        m_rtcm = false;
        m_valid_fix = false;
        m_valid_nmea = false;
    }

    public int GetBaudRate()
    {
        return m_baud_rate;
    }

    public void SetBaudRate(int v)
    {
        m_baud_rate = v;
    }

    public short GetComPort()
    {
        return m_com_port;
    }

    public void SetComPort(short v)
    {
        m_com_port = v;
    }

    /// <summary>
    /// The U1 marshalling passes this bool as a single byte across native boundaries; the other
    /// bool members of this class use the same attribute.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool GetValidRtcm()
    {
        return m_rtcm;
    }

    public void SetValidRtcm([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool v)
    {
        m_rtcm = v;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool GetValidNmea()
    {
        return m_valid_nmea;
    }

    public void SetValidNmea([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool v)
    {
        m_valid_nmea = v;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public bool GetValidFix()
    {
        return m_valid_fix;
    }

    public void SetValidFix([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool v)
    {
        m_valid_fix = v;
    }

    public void DisposeComStatus()
    {
        System.GC.SuppressFinalize(this);
        OnFinalize();
    }

    private int m_baud_rate;
    private short m_com_port;
    private bool m_rtcm;
    private bool m_valid_fix;
    private bool m_valid_nmea;
}

/// <summary>
/// contains a readonly snapshot of the current state of the COM port
/// </summary>
public partial class ComStatus
{
    /// <summary>
    /// Keeps the given instance without copying, so the properties show whatever that object holds
    /// when they are read.
    /// </summary>
    internal ComStatus(gtComStatus status)
    {
        m_pComStatus = status;
    }

    public bool ValidNmea { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    get
    {
        var local = m_pComStatus.GetValidNmea();
        m_check_err();
        return local;
    }
    }

    public short ComPort
    {
        get
        {
            var local = m_pComStatus.GetComPort();
            m_check_err();

            return local;
        }
    }

    public int BaudRate
    {
        get
        {
            var local = m_pComStatus.GetBaudRate();
            m_check_err();

            return local;
        }
    }

    public bool ValidFix { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    get
    {
        var local = m_pComStatus.GetValidFix();
        m_check_err();

        return local;
    }
    }

    /// <summary>
    /// ComStatus only reads this object and never sets or replaces it.
    /// </summary>
    private gtComStatus m_pComStatus;
}

}
