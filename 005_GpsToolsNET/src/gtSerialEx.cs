/*
 * Owns a serial port with its line settings, a worker thread and four queues. Setters store a
 * value and, while the port is open, call m_init_dcb to apply it at once. Write queues data and
 * signals m_owner_write_ev for the worker, Read takes received chunks, and WrittenResults and
 * StatusCode take result codes, all under the object lock. The owner events tell the caller when
 * queues have data. Close stops the thread before closing m_serial_port, then resets the events
 * and empties the queues.
 */
using System;

using System.Windows.Forms;
namespace GpsToolsNET
{
	// Class for accessing serial ports
	partial class gtSerialEx : gtObject
	{
		/// <summary>
		/// Nonzero means open; setters use it to decide whether to apply settings now.
		/// </summary>
		private int m_port_handle;
		private int m_baud_rate;
		private int m_port;
		private int m_parity;
		private int m_stop_bits;
		private int m_byte_size;
		private int m_handshake;
		private bool m_dsr;
		private bool m_cts;
		private bool m_ri;
		private bool m_dcd;
		private bool m_rts;
		private bool m_dtr;
		private gtThread m_thread;
		private gtEvent m_stop_ev;
		private gtEvent m_owner_read_ev;
		private gtEvent m_written_ev;
		private gtEvent m_error_ev;
		private gtEvent m_owner_write_ev;
		private gtEvent m_status_ev;
		private gtFifoList m_read_fifo;
		private gtFifoList m_write_fifo;
		private gtFifoList m_written_fifo;
		private gtFifoList m_status_fifo;
		private bool m_read_enabled;
		private bool m_written_enabled;
		private bool m_status_enabled;
		private int m_timing_mode;
		private int m_write_timeout;

		public gtSerialEx()
		{
			try
			{

				m_port_handle = 0;
				// Defaults: 9600 baud, 8 data bits, no handshake, DTR and RTS on.
				m_baud_rate = 9600;
				m_port = 0;
				m_parity = 0;
				m_stop_bits = 0;
				m_byte_size = 8;
				m_handshake = 0;
				m_dsr = false;
				m_cts = false;
				m_ri = false;
				m_dcd = false;
				m_dtr = true;
				m_rts = true;
				m_timing_mode = 1;
				m_thread = new gtThread();
				m_stop_ev = new gtEvent();
				m_owner_write_ev = new gtEvent();
				// These events are tied to this object's handle with tags 1 to 4, separating read,
				// written, error and status signals.
				m_written_ev = new gtEvent(GetHandle(), 2);
				m_error_ev = new gtEvent(GetHandle(), 3);
				m_owner_read_ev = new gtEvent(GetHandle(), 1);
				m_status_ev = new gtEvent(GetHandle(), 4);
				m_read_fifo = new gtFifoList();
				m_write_fifo = new gtFifoList();
				m_written_fifo = new gtFifoList();
				m_status_fifo = new gtFifoList();
				m_written_enabled = true;
				m_read_enabled = true;
				m_status_enabled = true;
				m_write_timeout = 0;

			}
			catch
			{
				Destroy();
				throw;
			}
		}
		// class functions:
		public override void Close()
		{
			m_clear_err();

			if (m_thread.IsOpened())
			{
				m_stop_ev.Set();
				m_thread.Close();
			}

			// The port is closed after the worker has left it.
			if (m_serial_port != null)
			{
				m_serial_port.Close();
				m_serial_port = null;
			}
			// The handle is zeroed so IsOpened and the setters treat the port as closed.
			m_port_handle = 0;

			m_owner_read_ev.Reset();
			m_written_ev.Reset();
			m_error_ev.Reset();
			m_owner_write_ev.Reset();

			// The queues are emptied under the lock because callers may be reading them.
			EnterLock();
			m_read_fifo.Close();
			m_write_fifo.Close();
			m_written_fifo.Close();
			m_status_fifo.Close();
			ExitLock();
		}
		public bool IsOpened()
		{
			return (m_port_handle != 0);
		}

		public void SetBaudRate(int baud_rate)
		{
			m_clear_err();
			m_baud_rate = baud_rate;
			if (m_port_handle != 0)
				m_init_dcb();

		}
		public int GetBaudRate()
		{
			m_clear_err();
			return m_baud_rate;
		}
		public int GetPort()
		{
			m_clear_err();
			return m_port;
		}
		public void SetParity(int v)
		{
			m_clear_err();
			m_parity = v;
			if (m_port_handle != 0)
				m_init_dcb();
		}
		public int GetParity()
		{
			m_clear_err();
			return m_parity;
		}
		public int GetStopBits()
		{
			m_clear_err();
			return m_stop_bits;
		}
		public void SetStopBits(int v)
		{
			m_clear_err();
			m_stop_bits = v;
			if (m_port_handle != 0)
				m_init_dcb();
		}
		public int GetByteSize()
		{
			m_clear_err();
			return m_byte_size;
		}
		public void SetByteSize(int v)
		{
			m_clear_err();
			m_byte_size = v;
			if (m_port_handle != 0)
				m_init_dcb();
		}
		public int GetHandshake()
		{
			m_clear_err();
			return m_handshake;
		}
		public void SetHandshake(int v)
		{
			m_clear_err();
			m_handshake = v;
			if (m_port_handle != 0)
				m_init_dcb();
		}
		public bool GetRTS()
		{
			m_clear_err();
			return m_rts;
		}
		public bool GetDTR()
		{
			m_clear_err();
			return m_dtr;
		}
		public void SetInfraRed(bool v)
		{
			m_clear_err();
		}
		/// <summary>
		/// Timeouts are applied at once rather than only when the port is open.
		/// </summary>
		public void SetWriteTimeout(int v)
		{
			m_clear_err();
			m_write_timeout = v;
			m_init_timeouts();
		}
		public gtDataObject Read()
		{
			EnterLock();
			gtDataObject retval = (gtDataObject)m_read_fifo.Get();
			ExitLock();
			return retval;
		}
		/// <summary>
		/// The data is queued before the event is set, so the worker finds it when it wakes.
		/// </summary>
		public void Write(gtDataObject data)
		{
			EnterLock();
			m_write_fifo.Insert(data);
			ExitLock();
			m_owner_write_ev.Set();
		}
		public gtVariant WrittenResults()
		{
			EnterLock();
			gtVariant retval = (gtVariant)m_written_fifo.Get();
			ExitLock();
			return retval;
		}
		public gtVariant StatusCode()
		{
			EnterLock();
			gtVariant retval = (gtVariant)m_status_fifo.Get();
			ExitLock();
			return retval;
		}
		public gtEvent GetReadEvent()
		{
			if (m_owner_read_ev != null) m_owner_read_ev.AddReference();
			return m_owner_read_ev;
		}
		public gtEvent GetWrittenEvent()
		{
			if (m_written_ev != null) m_written_ev.AddReference();
			return m_written_ev;
		}
		public gtEvent GetErrorEvent()
		{
			if (m_error_ev != null) m_error_ev.AddReference();
			return m_error_ev;
		}
		public gtEvent GetStatusEvent()
		{
			if (m_status_ev != null) m_status_ev.AddReference();
			return m_status_ev;
		}
		/// <summary>
		/// Turning a result type off also discards what is already queued; this applies to all
		/// three enable setters.
		/// </summary>
		public void SetWrittenEnabled(bool v)
		{
			EnterLock();
			m_written_enabled = v;
			if (!v) m_written_fifo.Close();
			ExitLock();
		}
		public void SetStatusEnabled(bool v)
		{
			EnterLock();
			m_status_enabled = v;
			if (!v) m_status_fifo.Close();
			ExitLock();
		}
		public void SetReadEnabled(bool v)
		{
			EnterLock();
			m_read_enabled = v;
			if (!v) m_read_fifo.Close();
			ExitLock();
		}
		public void Purge(bool purge_read, bool purge_write)
		{
			m_clear_err();
			// Only an open port is purged; the managed queues are cleared before the native purge.
			if (m_port_handle != 0)
			{
				EnterLock();
				if (purge_read) m_read_fifo.Close();
				if (purge_write) m_write_fifo.Close();
				ExitLock();
				// Purge flags: 8 clears the receive side and 4 clears the transmit side; both set
				// gives 12.
				int flags = (purge_read ? 8 : 0) |
						(purge_write ? 4 : 0);
				m_purge_comm(flags);
			}
		}

		public void SetTimingMode(int mode)
		{
			m_timing_mode = mode;
		}
		#region protected methods
		#region overrides
		public override void Callback(gtObject caller, gtObject param)
		{
			if (m_thread.IsSame(caller)) m_worker_thread();
		}
		#endregion

		/// <summary>
		/// Zeroes the first four 32-bit words of the structure.
		/// </summary>
		unsafe private void m_init_overlapped(OVERLAPPED* a)
		{

			int* pOverlapped = (int*)a;
			pOverlapped[0] = 0;
			pOverlapped[1] = 0;
			pOverlapped[2] = 0;
			pOverlapped[3] = 0;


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
