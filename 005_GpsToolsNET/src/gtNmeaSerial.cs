/*
 * Reads NMEA sentences from either a GpsGate "simple" connection or a serial port and queues the
 * parsed sentences for callers. Open picks the source from m_port and m_baud_rate, builds the
 * matching source object and parser, and starts a worker thread. The worker waits on the source's
 * read and error events, feeds raw data to m_nmea_parser, and moves each sentence into m_read_list
 * under the object lock. It signals the connected, read and timeout events for callers, who then
 * take sentences with ReadSentence. Shared objects are reference counted: each holder calls
 * ReleaseObject and disposes only when the count reaches zero.
 */
using System;

using System.Windows.Forms;
using System.Data;
namespace GpsToolsNET
{
	// Class for handling serial port and gps gate
	partial class gtNmeaSerial : gtObject
	{
		/// <summary>
		/// License credentials shared by all instances; Open passes them on once the GpsGate
		/// connection starts and then releases and clears them, so later opens need GateLicense to
		/// be called again.
		/// </summary>
		static gtString m_gate_email = null;
		static gtString m_gate_key = null;
		gtSimple m_simple;
		gtSerialEx m_serial_ex;
		/// <summary>
		/// -1 selects GpsGate, 0 autodetects, and a positive value is a serial port number, as
		/// tested in Open and the worker.
		/// </summary>
		int m_port;
		int m_baud_rate;
		/// <summary>
		/// Set true on the first parsed batch and false on error, timeout or when the read loop
		/// ends; it gates the connected and timeout events.
		/// </summary>
		bool m_valid_nmea;
		gtNmeaParser m_nmea_parser;
		gtEvent m_timeout_ev;
		gtEvent m_connected_ev;
		gtEvent m_read_ev;		
		gtEvent m_stop_ev;
		gtThread m_thread;
		/// <summary>
		/// Parsed sentences waiting for ReadSentence; the worker inserts and callers take, both
		/// under the object lock.
		/// </summary>
		gtFifoList m_read_list;
		/// <summary>
		/// Copied into every parser this class creates and forwarded to the current one by
		/// SetChecksumMandatory.
		/// </summary>
		bool m_checksum_mandatory;

		// class functions:

		public gtNmeaSerial()
		{
			try
			{
			
				m_nmea_parser = null;
				m_simple = null;
				m_serial_ex = null;
				m_port = 0;
				m_baud_rate = 0;
				m_valid_nmea = false;
				m_timeout_ev = new gtEvent();
				m_connected_ev = new gtEvent();
				m_read_ev = new gtEvent();
				m_stop_ev = new gtEvent();
				m_thread = new gtThread();
				m_read_list = new gtFifoList();
				m_checksum_mandatory = true;
			}
			catch
			{
				Destroy();
				throw;
			}
		}
		/// <summary>
		/// The stop event is set before the thread is closed so that the worker's event wait in
		/// m_read_sentence returns code 1 and the worker loop ends; only then are the parser and
		/// sources released.
		/// </summary>
		public override void Close()
		{
			m_clear_err();
			if (m_thread.IsOpened())
			{
				m_stop_ev.Set();
				m_thread.Close();
			}

			m_connected_ev.Reset();
			m_timeout_ev.Reset();
			m_read_ev.Reset();
			m_read_list.Close();

			// Each owned object loses this holder's reference and is disposed only at a zero
			// count; the field is cleared either way.
			gtNmeaParser p = m_nmea_parser;
			if (p != null)
			{
				if (p.ReleaseObject() == 0)
				{
					if (m_nmea_parser != null)
						m_nmea_parser.Dispose();
				}
				m_nmea_parser = null;
			}

			gtSerialEx s = m_serial_ex;
			if (s != null)
			{
				if (s.ReleaseObject() == 0)
				{
					if (m_serial_ex != null)
						m_serial_ex.Dispose();
				}
				m_serial_ex = null;
			}

			gtSimple e = m_simple;
			if (e != null)
			{
				if (e.ReleaseObject() == 0)
				{
					if (m_simple != null)
						m_simple.Dispose();
				}
				m_simple = null;
			}

			m_valid_nmea = false;

		}
		/// <summary>
		/// The new value gains a reference before the old one is released, so passing the object
		/// already stored keeps it alive: a count of 1 goes to 2 and back to 1, and Destroy is not
		/// called.
		/// </summary>
		public static void GateLicense(gtString email, gtString key)
		{
			if (email != null) email.AddReference();
			if (m_gate_email != null)
			{
				if (m_gate_email.ReleaseObject() == 0)
				{
					m_gate_email.Destroy();
				}
				m_gate_email = null;
			}
			
			m_gate_email = email;

			if (key != null) key.AddReference();
			if (m_gate_key != null)
			{
				if (m_gate_key.ReleaseObject() == 0)
					m_gate_key.Destroy();
				m_gate_key = null;
			}

			m_gate_key = key;
		}
		/// <summary>
		/// Applied at once to an existing serial object and kept for the next Open.
		/// </summary>
		public void SetBaudRate(int v)
		{
			m_clear_err();
			if (m_serial_ex != null)
			{
				m_clear_err();
				m_serial_ex.SetBaudRate(v);
			}
			m_baud_rate = v;
		}
		/// <summary>
		/// Takes effect only at the next Open.
		/// </summary>
		public void SetPort(int v)
		{
			m_port = v;
		}
		public void SetChecksumMandatory(bool v)
		{
			m_checksum_mandatory = v;

			gtNmeaParser p = m_nmea_parser;
			if (p != null)
			{
				p.SetChecksumMandatory(v);
			}

		}
		/// <summary>
		/// Read under the lock because the worker can release m_serial_ex; gives 0 when no serial
		/// port is held.
		/// </summary>
		public int GetBaudRate()
		{
			gtSerialEx s;

			EnterLock();
			s = m_serial_ex;
			int retval = (s != null ? s.GetBaudRate() : 0);
			ExitLock();
			return retval;
		}

		public int GetPort()
		{
			gtSerialEx s;

			// -1 means the GpsGate connection is in use rather than a serial port.
			if (m_simple != null) return -1;
			EnterLock();
			s = m_serial_ex;
			int retval = (s != null ? s.GetPort() : 0);
			ExitLock();
			return retval;
	
		}
		/// <summary>
		/// Does nothing while the worker thread is running.
		/// </summary>
		public void Open()
		{
			m_clear_err();

			if (!m_thread.IsOpened())
			{
				// gpsgate selected/autodetcted
				if ((m_port == -1) || (m_port == 0))
				{
					// Create the simple object
					m_simple = new gtSimple();
					// StartGpsGate runs only when creating the simple object raised no error.
					if (m_simple.GetErrNum() == 0)
					{
						m_simple.SetMultiThreading(true);
						m_simple.StartGpsGate();
					};

					if (m_simple.GetErrNum() != 0)
					{
						if (m_port == -1)
						{
							// if m_port is 0, we are autodetecting, and therefore KNOW there is no gps software available.
							this.m_copy_err(m_simple);
						}
					
						// A failed GpsGate attempt is dropped so the code below can try the serial
						// port.
						if (m_simple != null)
						{
							if (m_simple.ReleaseObject() == 0)
								m_simple.Dispose();

							m_simple = null;
						}
					
						// continue to autodetect serial port
					}
					else
					{
						// Credentials are applied once per successful GpsGate start and then
						// released and cleared.
						if (m_gate_email != null && m_gate_key != null)
						{
							gtL l = new gtL();
							l.SetLicense(m_gate_email, m_gate_key, 30);
							if (l != null)
							{
								if (l.ReleaseObject() == 0) l.gtL_release();
							}

							if (m_gate_email != null)
							{
								if (m_gate_email.ReleaseObject() == 0)
									m_gate_email.Destroy();
								m_gate_email = null;
							}

							if (m_gate_key != null)
							{
								if (m_gate_key.ReleaseObject() == 0)
									m_gate_key.Destroy();
								m_gate_key = null;
							}
						}

						m_nmea_parser = new gtNmeaParser();
						m_nmea_parser.SetChecksumMandatory(m_checksum_mandatory);
					
					}

				}

	
				// Serial port selected/autodetected

				if (m_err_num == 0)
				{
					// A serial port is opened only for a positive port and a nonzero baud rate.
					// With port 0 and no GpsGate, no source is made and the thread starts with
					// both sources null, so the worker goes to serial autodetection.
					if (m_port > 0 && m_baud_rate != 0)
					{
						m_serial_ex = new gtSerialEx();
						m_serial_ex.SetPort(m_port);
						m_serial_ex.SetBaudRate(m_baud_rate);
						// Written and status results are turned off; this class only consumes
						// reads.
						m_serial_ex.SetWrittenEnabled(false);
						m_serial_ex.SetStatusEnabled(false);
						m_serial_ex.SetTimingMode(2);
						m_serial_ex.Open();
						// The parser is created only when the port opened without error.
						if (0 == m_copy_err(m_serial_ex))
						{
							m_nmea_parser = new gtNmeaParser();
							m_nmea_parser.SetChecksumMandatory(m_checksum_mandatory);
						}
					}
				}

				if (m_err_num == 0)
				{
					m_thread.Open(this, null);
				}
				else
				{
					// On failure the partly built sources are released so a later Open starts from
					// nothing.
					if (m_simple != null)
					{
						if (m_simple.ReleaseObject() == 0)
							m_simple.Dispose();
						m_simple = null;
					}

					if (m_serial_ex != null)
					{
						if (m_serial_ex.ReleaseObject() == 0)
							m_serial_ex.Dispose();
						m_serial_ex = null;
					}

				}

			}

		}
		public bool IsOpened()
		{
			return m_thread.IsOpened();
		}

		public bool ValidNmea()
		{
			return m_valid_nmea;
		}
		/// <summary>
		/// Copies Len characters into a native buffer with no terminator and queues it to the
		/// serial port; with no serial port nothing is sent. The buffer is freed in both cases.
		/// </summary>
		unsafe public void Write(gtString a)
		{
			m_clear_err();
			int w = a.Len();
			int k = 0;

			sbyte *txt = (sbyte*)Module1.@new((uint)w);
			// convert to narrow string
			if (k<w)
			{
				do
				{
					// Each character is narrowed to one signed byte.
					txt[k] = a.GetChar(k);
					k++;
				} while (k<w);
			};

			m_clear_err();
			if (m_serial_ex != null) {
				gtDataObject d = new gtDataObject(txt, w);
				m_serial_ex.Write(d);
				if (d != null)
				{
					if (d.ReleaseObject() == 0)
						d.DestroyDataObject();
				}
			}
		
            Module1.delete(txt);

			return;
		}
		/// <summary>
		/// The buffer stays owned by the caller; it is wrapped for the serial queue.
		/// </summary>
		unsafe public void Write(sbyte* buf, int len)
		{
			m_clear_err();
			if (m_serial_ex != null)
			{
				gtDataObject d = new gtDataObject(buf, len);
				m_serial_ex.Write(d);
				if (d != null)
				{
					if (d.ReleaseObject() == 0)
						d.DestroyDataObject();
				}
			}
		}
		public void Flush()
		{
			m_clear_err();
		}
		/// <summary>
		/// Each getter adds a reference that the caller must release.
		/// </summary>
		public gtEvent GetTimeoutEvent()
		{
			if (m_timeout_ev != null) m_timeout_ev.AddReference();
			return m_timeout_ev;
		}
		public gtEvent GetConnectedEvent()
		{
			if (m_connected_ev != null) m_connected_ev.AddReference();
			return m_connected_ev;
		}
		public gtEvent GetReadEvent()
		{
			if (m_read_ev != null) m_read_ev.AddReference();
			return m_read_ev;
		}
		/// <summary>
		/// Removes the next queued sentence under the same lock the worker uses.
		/// </summary>
		public gtNmeaSentence ReadSentence()
		{
			EnterLock();
			gtNmeaSentence retval = (gtNmeaSentence)m_read_list.Get();
			ExitLock();
			return retval;
		}
		#region protected members
		#region overrides
		/// <summary>
		/// The worker runs only for calls made by this object's own thread.
		/// </summary>
		public override void Callback(gtObject caller, gtObject param)
		{
			if (m_thread.IsSame(caller)) m_worker_thread();
		}
		#endregion

		/// <summary>
		/// Returns 1 when the stop event fires and 2 when a GpsGate or autodetected serial source
		/// is lost. For an explicitly chosen port a timeout or error only signals the timeout event
		/// and the loop keeps waiting.
		/// </summary>
		unsafe private int m_read_sentence()
		{
			gtSerialEx s;
			gtDataObject d;
			gtEvent read_ev;
			gtEvent error_ev;
			
			gtEventList l = new gtEventList();
			
			// Events come from the serial port when present, else from GpsGate; the added
			// references are released after the loop.
			s = m_serial_ex;
			if (s != null)
			{
				read_ev = s.GetReadEvent();
				error_ev = m_serial_ex.GetErrorEvent();
			}
			else
			{
				read_ev = m_simple.GetReadEvent();
				error_ev = m_simple.GetErrorEvent();
			}

			l.AddEvent(m_stop_ev);
			l.AddEvent(read_ev);
			l.AddEvent(error_ev);
			int code = 0;

		
			gtNmeaSentence r;
			int l_ret = 1;

			do
			{

				// parse
				if (m_nmea_parser.Parse())
				{
					do
					{
						r = m_nmea_parser.ReadSentence();
						EnterLock();
						// The local reference is dropped after insertion.
						m_read_list.Insert(r);
						ExitLock();
						if (r != null)
						{
							if (r.ReleaseObject() == 0)	r.Destroy();
						}

					} while (m_nmea_parser.Parse());

					// The connected event fires only when valid data starts, not for every batch.
					if (!m_valid_nmea)
					{
						m_valid_nmea = true;
						m_connected_ev.Set();
					}
				
					m_read_ev.Set();

				};
			
			
				// A null result means 4000 ms passed with no event and is handled like an error.
				gtEvent ev = l.WaitTimeout(4000);

				// Resetting prevents the same signal from being handled twice.
				if (ev != null) ev.Reset();

				if (m_stop_ev.IsSame(ev))			// choose stop event, shutdown thread
				{
					l_ret = 0;
					code = 1;
				}
				else if (read_ev.IsSame(ev))		// Read event, incoming data => parse
				{
					// read
					s = m_serial_ex;
					if (s != null)
						d = s.Read();
					else
						d = m_simple.Read();

					// Pending chunks are drained until Read returns null, each written to the
					// parser and released.
					if (d != null)
					{
						do
						{
							m_nmea_parser.Write((sbyte*)d.GetData(), d.GetLen());
							if (d != null)
							{
								if (d.ReleaseObject() == 0)	d.DestroyDataObject();
							}
							
							s = m_serial_ex;
							if (s != null)
								d = s.Read();
							else
								d = m_simple.Read();
							
						} while (d != null);
					}
				}
				else if (error_ev.IsSame(ev) || ev == null)		// error event, disconnect
				{
					// The serial port is closed only on a real error event, not on a timeout.
					if (error_ev.IsSame(ev))
					{
						s = m_serial_ex;
						if (s != null)
						{
							s.Close();
						}
					}

					// Close Gpsgate
					if (m_simple != null)
					{
						m_simple.Close();
						l_ret = 0;
						code = 2;
					}
					else if (m_port <= 0 || m_baud_rate == 0)
					{
						s = m_serial_ex;
						if (s != null)
						{
							if (s.ReleaseObject() == 0)
							{
								m_serial_ex.Dispose();
							}
							m_serial_ex = null; 
						}

						l_ret = 0;
						code = 2;
					}

					// Signal timeout
					if (m_valid_nmea)
					{
						m_valid_nmea = false;
						m_timeout_ev.Set();
					}
				}

				if (ev != null)
				{
					if ((ev.ReleaseObject() == 0) && (ev != null)) ev.DestroyEvent();
				}

			} while (l_ret != 0);
		
			
			if (l != null)
			{
				if (l.ReleaseObject() == 0) l.gtEventList_release();
			}
			if (read_ev != null) if (read_ev.ReleaseObject() == 0) read_ev.DestroyEvent();
			if (error_ev != null) if (error_ev.ReleaseObject() == 0) error_ev.DestroyEvent();
			m_valid_nmea = false;
		
			return code;
		


		}

		/// <summary>
		/// Chooses a step from the state: a closed GpsGate object triggers GpsGate autodetection,
		/// no source triggers serial autodetection, otherwise sentences are read. It ends when an
		/// autodetect returns false or reading returns 1 (stop); code 2 loops round to autodetect
		/// again.
		/// </summary>
		private void m_worker_thread()
		{
			for (;;)
			{

				if (m_simple != null && !m_simple.IsOpened())
				{
					
					if (!m_autodetect_gpsgate())
						break;

				}
				else if (m_serial_ex == null && m_simple == null)
				{
					if (!m_autodetect_serial())
						break;
				}
				else if (m_read_sentence() == 1)
					break;
			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			System.GC.SuppressFinalize(this);
			OnFinalize();
		}

		#endregion
	}
}
