/*
 * Wraps a native "Simple" client handle made in the constructor. Open connects by name and starts
 * a worker thread that blocks in Simple_Read, wraps each text received in a gtDataObject, queues
 * it and sets the owner read event so callers can Read it. When a read fails without a stop
 * request, the worker sets the error event and waits for Close. Close closes the native
 * connection, sets the stop event and closes the thread. m_check_err copies the native error
 * number and description into this object's error state after each native call.
 */
using System;

using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;

namespace GpsToolsNET
{
	// Class for accessing "Simple Interface"
	partial class gtSimple : gtObject
	{
		#region private members
		private gtFifoList m_read_list;
		private gtEvent m_owner_read_ev;
		private gtEvent m_error_ev;
		private gtThread m_thread;
		private gtEvent m_stop_ev;
		/// <summary>
		/// True only after a successful Open and cleared first by Close; gtNmeaSerial uses IsOpened
		/// to decide whether to reconnect.
		/// </summary>
		private bool m_is_opened;
		private int m_simple_handle;
		private int m_error_handle;
		private bool m_multithreading;

		#endregion

		/// <summary>
		/// Makes the native client; when the service is not there its handle stays 0 and the
		/// error is set.
		/// </summary>
		public gtSimple()
		{
			try
			{
				m_read_list = new gtFifoList();
				m_owner_read_ev = new gtEvent();
				m_error_ev = new gtEvent();
				m_thread = new gtThread();
				m_stop_ev = new gtEvent();
				m_is_opened = false;
				m_multithreading = false;
				m_error_handle = 0;
				m_simple_handle = Module1.Simple_Create(ref m_error_handle);
				m_check_err();
			}
			catch
			{
				Destroy();
				throw;
			}
		}

		// class functions:
		public void Open(gtString Name)
		{
			m_clear_err();

			// With a null name or no native handle nothing happens and the error stays clear.
			if (Name != null)
			{
				int h = m_simple_handle;
				if (h != 0)
				{
					Module1.Simple_Open(h, Name.TString());
					if (!m_check_err())
					{
						// Events from an earlier session are reset before the new worker starts.
						m_error_ev.Reset();
						m_stop_ev.Reset();
						m_thread.Open(this, null);
						m_is_opened = true;
					}
				}
			}
		}
		unsafe public void Open(sbyte* name)
		{
			gtString name_gts = new gtString(name);
			this.Open(name_gts);
			// Release the temporary string; when the count reaches zero, Destroy() disposes it.
			if (name_gts != null)
			{
				if (name_gts.ReleaseObject() == 0)
					name_gts.Destroy();
			}
		}
		public override void Close()
		{
			m_clear_err();
			m_is_opened = false;

			if (m_thread.IsOpened())
			{
				// The native connection is closed before stop is set; the worker checks the stop
				// event after each read returns.
				Module1.Simple_Close(m_simple_handle);
				m_stop_ev.Set();
				m_thread.Close();
				m_check_err();
			}

		}

		public bool GetMultiThreading()
		{
			m_clear_err();
			return m_multithreading;
		}
	
		public void SetMultiThreading(bool v)
		{
			m_clear_err();
			m_multithreading = v;
		}
		
		public void StartGpsGate()
		{
			m_clear_err();
			int h = m_simple_handle;
			if (h != 0)
			{
				Module1.Simple_StartGpsGate(h);
				m_check_err();
			}
		}
		
		unsafe public void Write(gtDataObject data)
		{
			m_clear_err();

			if ((data != null) && (m_simple_handle != 0))
			{
				// The bytes become a string of exactly the data length before being sent.
				gtString s = new gtString((sbyte*)data.GetData(), data.GetLen());
				Module1.Simple_Write(m_simple_handle, s.TString());

				if (s != null)
				{
					if (s.ReleaseObject() == 0)
						s.Destroy();
				}
				
				m_check_err();
			}
		
		}
		
		public gtDataObject Read()
		{
			m_clear_err();

			EnterLock();
			gtDataObject r = (gtDataObject)m_read_list.Get();
			ExitLock();

			return r;

		}

		public gtEvent GetReadEvent()
		{
			if (m_owner_read_ev != null) m_owner_read_ev.AddReference();
			return m_owner_read_ev;
		
		}
		public gtEvent GetErrorEvent()
		{
			if (m_error_ev != null) m_error_ev.AddReference();
			return m_error_ev;
		
		}
		public bool IsOpened()
		{
			return(m_is_opened);
		}
		#region protected members
		#region overrides
		public override void Callback(gtObject caller, gtObject param)
		{
			if (m_thread.IsSame(caller))
				m_worker_func();
		}
		#endregion
		#endregion

	
		private void m_worker_func()
		{
			int timeout = -1;
			int ret;
			IntPtr text;
			bool stopped = false;



			text = new IntPtr();

			ret = Module1.Simple_Read(m_simple_handle, timeout, ref text) ? 1 : 0;


			// Catch shutdown signal
			if (!m_stop_ev.WaitTimeout(0))
			{
				while (ret > 0)
				{
	
					gtString str;


					// The native text is read as a UTF-16 string.
					str = new gtString(Marshal.PtrToStringUni(text));
					gtDataObject sd = new gtDataObject(str);


					EnterLock();
					m_read_list.Insert(sd);
					ExitLock();

					m_owner_read_ev.Set();
						
					// free some stuff
					if (sd != null)
					{
						if (sd.ReleaseObject() == 0)
							sd.DestroyDataObject();
					}
					if (str != null)
					{
						if (str.ReleaseObject() == 0)
							str.Destroy();
					}

					// continue read
					ret = Module1.Simple_Read(m_simple_handle, -1, ref text) ? 1 : 0;

					// Catch shutdown signal
					if (m_stop_ev.WaitTimeout(0))
					{
						stopped = true;
						break;
					}
				}
				// A failed read without a stop request raises the error event, then the thread
				// blocks until Close sets stop.
				if (!stopped)
				{
					// Signal an error
					m_error_ev.Set();
					m_stop_ev.Wait();
				}
			}

			// Stop is cleared so the event starts unset for the next session.
			m_stop_ev.Reset();


		}
		

		// Private functions
		unsafe private bool m_check_err()
		{
			// A nonzero number means an error; its description is fetched and stored with the
			// number, and true is returned.
			short n = Module1.Error_ErrNum(m_error_handle);
			if (n != 0)
			{
				IntPtr s = new IntPtr(0);
				Module1.Error_ErrDesc(m_error_handle, ref s);
				
				
				gtString str = new gtString(
					Marshal.PtrToStringUni(s));

				m_set_err(n, str.CharString());

				if (str != null)
				{
					if (str.ReleaseObject() == 0)
						str.Destroy();
				}

				return true;
			}
			
			m_clear_err();
			return false;
		}

		#region IDisposable Members

		public void Dispose()
		{
			System.GC.SuppressFinalize(this);
			OnFinalize();
		}

		#endregion
	}
}
