using System;
using System.IO.Ports;

namespace GpsToolsNET
{
	// Finding the GPS: on the serial ports, or by reopening the gate service
	partial class gtNmeaSerial
	{
		/// <summary>
		/// Baud rates tried when none is set, most common for NMEA first.
		/// </summary>
		static readonly int[] m_detect_rates = { 4800, 9600, 19200, 38400, 57600, 115200 };

		/// <summary>
		/// Searches the ports (only m_port if set) at m_baud_rate, or at each rate in turn if it
		/// is 0, until one delivers a valid sentence; keeps that port and its parser. Searches
		/// again every second until found. Returns false only on stop.
		/// </summary>
		private bool m_autodetect_serial()
		{
			int[] rates = (m_baud_rate != 0) ? new int[] { m_baud_rate } : m_detect_rates;

			for (;;)
			{
				string[] names = SerialPort.GetPortNames();
				for (int port = 1; port <= 256; port++)
				{
					if ((m_port > 0 && port != m_port) || Array.IndexOf(names, gtSerialEx.PortName(port)) < 0)
						continue;

					foreach (int rate in rates)
					{
						bool heard;
						if (m_try_port(port, rate, out heard))
							return true;
						if (m_stop_ev.WaitTimeout(0))
						{
							m_stop_ev.Reset();
							return false;
						}
						// Silence at one rate means nothing is attached; a wrong rate gives noise.
						if (!heard)
							break;
					}
				}

				if (m_stop_ev.WaitTimeout(1000))
				{
					m_stop_ev.Reset();
					return false;
				}
			}
		}

		/// <summary>
		/// Opens port at rate and listens up to 2.5 s for a sentence that parses; heard tells if
		/// any byte came. On success the port and parser are kept in m_serial_ex and
		/// m_nmea_parser; otherwise both are released.
		/// </summary>
		unsafe private bool m_try_port(int port, int rate, out bool heard)
		{
			bool found = false;
			heard = false;
			gtSerialEx s = new gtSerialEx();
			gtNmeaParser p = new gtNmeaParser();
			p.SetChecksumMandatory(m_checksum_mandatory);
			s.SetPort(port);
			s.SetBaudRate(rate);
			s.SetWrittenEnabled(false);
			s.SetStatusEnabled(false);
			s.SetTimingMode(2);
			s.Open();

			if (s.GetErrNum() == 0)
			{
				gtEvent read_ev = s.GetReadEvent();
				uint start = gtDateTime.Ticks();
				while (!found && gtDateTime.Ticks() - start < 2500 && !m_stop_ev.WaitTimeout(0))
				{
					read_ev.WaitTimeout(250);
					read_ev.Reset();
					for (gtDataObject d = s.Read(); d != null; d = s.Read())
					{
						p.Write((sbyte*)d.GetData(), d.GetLen());
						heard = true;
						if (d.ReleaseObject() == 0)
							d.DestroyDataObject();
					}
					found = p.Parse();
				}
				if (read_ev.ReleaseObject() == 0)
					read_ev.DestroyEvent();
			}

			if (found)
			{
				EnterLock();
				m_serial_ex = s;
				m_nmea_parser = p;
				ExitLock();
			}
			else
			{
				if (s.ReleaseObject() == 0)
					s.Dispose();
				if (p.ReleaseObject() == 0)
					p.Dispose();
			}
			return found;
		}

		/// <summary>
		/// Reopens the closed gate service connection, trying again every second. Returns false
		/// only on stop.
		/// </summary>
		private bool m_autodetect_gpsgate()
		{
			gtString name = new gtString("GpsToolsNET");
			bool opened = false;

			while (!opened)
			{
				m_simple.Open(name);
				opened = m_simple.IsOpened();
				if (!opened && m_stop_ev.WaitTimeout(1000))
				{
					m_stop_ev.Reset();
					break;
				}
			}
			if (name.ReleaseObject() == 0)
				name.Destroy();
			return opened;
		}
	}
}
