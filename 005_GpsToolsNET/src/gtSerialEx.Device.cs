using System;
using System.IO.Ports;
using System.Runtime.InteropServices;

namespace GpsToolsNET
{
	/// <summary>
	/// Win32 OVERLAPPED layout; m_init_overlapped zeroes the first four ints.
	/// </summary>
	internal struct OVERLAPPED
	{
		public int Internal;
		public int InternalHigh;
		public int Offset;
		public int OffsetHigh;
		public int hEvent;
	}

	// The device half of gtSerialEx, on System.IO.Ports.SerialPort with a reading thread
	partial class gtSerialEx
	{
		private const short ERR_PORT = 20002;

		/// <summary>
		/// The open device; m_port_handle holds the port number while it is open.
		/// </summary>
		private SerialPort m_serial_port;

		public void SetPort(int port)
		{
			m_clear_err();
			m_port = port;
		}

		/// <summary>
		/// Device name of a port number: COMn on Windows, /dev/ttyS(n-1) elsewhere.
		/// </summary>
		public static string PortName(int port)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX)
				return "/dev/ttyS" + (port - 1);
			return "COM" + port;
		}

		/// <summary>
		/// Opens the port with the stored settings and starts the worker thread. A failure sets the
		/// error and leaves the port closed.
		/// </summary>
		public void Open()
		{
			m_clear_err();
			if (m_port_handle != 0)
				return;

			try
			{
				m_serial_port = new SerialPort(PortName(m_port));
				m_init_dcb();
				m_init_timeouts();
				m_serial_port.Open();
			}
			catch (Exception e)
			{
				m_serial_port = null;
				m_set_port_err(e.Message);
				return;
			}
			m_port_handle = m_port;
			m_stop_ev.Reset();
			m_thread.Open(this, null);
		}

		// Win32 codes: parity 0-4 none, odd, even, mark, space (the SerialPort order); stop bits 0
		// one, 1 one and a half, 2 two; handshake 0 none, 1 XON/XOFF, 2 RTS/CTS, 3 both.
		private void m_init_dcb()
		{
			SerialPort p = m_serial_port;
			if (p == null)
				return;
			try
			{
				p.BaudRate = m_baud_rate;
				p.Parity = (Parity)m_parity;
				p.StopBits = (m_stop_bits == 2) ? StopBits.Two : ((m_stop_bits == 1) ? StopBits.OnePointFive : StopBits.One);
				p.DataBits = m_byte_size;
				p.Handshake = (Handshake)m_handshake;
				p.DtrEnable = m_dtr;
				// RTS belongs to the handshake when that uses it.
				if (p.Handshake == Handshake.None || p.Handshake == Handshake.XOnXOff)
					p.RtsEnable = m_rts;
			}
			catch (Exception e)
			{
				m_set_port_err(e.Message);
			}
		}

		/// <summary>
		/// Timing mode 2 (NMEA) lets a read wait longer for a line; mode 1 returns soon. Either
		/// way the worker sees a stop within one read timeout. A write timeout of 0 waits without
		/// limit.
		/// </summary>
		private void m_init_timeouts()
		{
			SerialPort p = m_serial_port;
			if (p == null)
				return;
			p.ReadTimeout = (m_timing_mode == 2) ? 500 : 100;
			p.WriteTimeout = (m_write_timeout > 0) ? m_write_timeout : SerialPort.InfiniteTimeout;
		}

		/// <summary>
		/// Until stop: reads into m_read_fifo, writes what Write queued, and reports modem status
		/// changes. A device error sets m_error_ev and then waits for Close.
		/// </summary>
		unsafe private void m_worker_thread()
		{
			byte[] buf = new byte[512];
			SerialPort p = m_serial_port;

			while (!m_stop_ev.WaitTimeout(0))
			{
				try
				{
					// writes queued by Write
					EnterLock();
					gtDataObject w = (gtDataObject)m_write_fifo.Get();
					ExitLock();
					while (w != null)
					{
						byte[] data = new byte[w.GetLen()];
						Marshal.Copy((IntPtr)w.GetData(), data, 0, data.Length);
						p.Write(data, 0, data.Length);
						if (m_written_enabled)
						{
							gtVariant v = new gtVariant(data.Length);
							EnterLock();
							m_written_fifo.Insert(v);
							ExitLock();
							if (v.ReleaseObject() == 0)
								v.Destroy();
							m_written_ev.Set();
						}
						if (w.ReleaseObject() == 0)
							w.DestroyDataObject();
						EnterLock();
						w = (gtDataObject)m_write_fifo.Get();
						ExitLock();
					}

					// modem status when asked for: CTS 0x10, DSR 0x20, RI 0x40 (not readable here), DCD 0x80
					if (m_status_enabled && (p.CtsHolding != m_cts || p.DsrHolding != m_dsr || p.CDHolding != m_dcd))
					{
						m_cts = p.CtsHolding;
						m_dsr = p.DsrHolding;
						m_dcd = p.CDHolding;
						gtVariant v = new gtVariant((m_cts ? 0x10 : 0) | (m_dsr ? 0x20 : 0) | (m_ri ? 0x40 : 0) | (m_dcd ? 0x80 : 0));
						EnterLock();
						m_status_fifo.Insert(v);
						ExitLock();
						if (v.ReleaseObject() == 0)
							v.Destroy();
						m_status_ev.Set();
					}

					// read what has come in, waiting up to the read timeout
					int n;
					try
					{
						n = p.Read(buf, 0, buf.Length);
					}
					catch (TimeoutException)
					{
						n = 0;
					}
					if (n > 0 && m_read_enabled)
					{
						gtDataObject d;
						fixed (byte* b = buf)
							d = new gtDataObject(b, n);
						EnterLock();
						m_read_fifo.Insert(d);
						ExitLock();
						if (d.ReleaseObject() == 0)
							d.DestroyDataObject();
						m_owner_read_ev.Set();
					}
				}
				catch (Exception)
				{
					// The device is gone or failed; the owner closes the port.
					m_error_ev.Set();
					m_stop_ev.Wait();
				}
			}
		}

		/// <summary>
		/// Purge flags as in Purge: 8 clears the receive side, 4 the transmit side.
		/// </summary>
		private void m_purge_comm(int flags)
		{
			if ((flags & 8) != 0)
				m_serial_port.DiscardInBuffer();
			if ((flags & 4) != 0)
				m_serial_port.DiscardOutBuffer();
		}

		private unsafe void m_set_port_err(string desc)
		{
			gtString s = new gtString(desc);
			m_set_err(ERR_PORT, s.CharString());
			if (s.ReleaseObject() == 0)
				s.Destroy();
		}
	}
}
