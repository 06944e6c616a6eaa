using System;
using System.Windows.Forms;

namespace GpsToolsNET
{
	public partial class NmeaParser
	{
		/// <summary>
		/// The control whose thread receives the events; without one, events are dropped unless
		/// they are switched off (NoEvents).
		/// </summary>
		public Control Parent
		{
			set
			{
				gtFormSync form_sync = m_pEngine.GetFormSync();
				form_sync.SetSyncControl(value);
				// GetFormSync added a reference for this call.
				if (form_sync.ReleaseObject() == 0)
					form_sync.Destroy();
				m_check_err();
			}
		}

		/// <summary>
		/// With events off, the engine keeps the latest data for GetGpsFix instead of raising
		/// events.
		/// </summary>
		public bool NoEvents
		{
			set
			{
				m_pEngine.SetNoEvents(value);
				m_check_err();
			}
		}

		public short ComPort
		{
			get
			{
				short rv = m_pEngine.GetComPort();
				m_check_err();
				return rv;
			}
			set
			{
				m_pEngine.SetComPort(value);
				m_check_err();
			}
		}

		public int BaudRate
		{
			get
			{
				int rv = m_pEngine.GetBaudRate();
				m_check_err();
				return rv;
			}
			set
			{
				m_pEngine.SetBaudRate(value);
				m_check_err();
			}
		}

		/// <summary>
		/// Opening needs a licence; without one the setter throws the licence error.
		/// </summary>
		public bool PortEnabled
		{
			get
			{
				bool rv = m_pEngine.GetPortEnabled();
				m_check_err();
				return rv;
			}
			set
			{
				m_pEngine.SetPortEnabled(value);
				m_check_err();
			}
		}

		public Datum GpsDatum
		{
			get
			{
				short rv = m_pEngine.GetGpsDatum();
				m_check_err();
				return (Datum)rv;
			}
			set
			{
				m_pEngine.SetGpsDatum((short)value);
				m_check_err();
			}
		}

		/// <summary>
		/// Waits up to Timeout ms for a fix whose FixType is at least FixType. Needs NoEvents; returns
		/// null when no such fix arrives in time.
		/// </summary>
		public GpsFix GetGpsFix(int Timeout, int FixType)
		{
			gtGpsFix p = m_pEngine.GetGpsFix(Timeout, (short)FixType);
			m_check_err();
			if (p != null) return new GpsFix(p);
			return null;
		}
	}

	internal partial class gtNmeaParser
	{
		/// <summary>
		/// The sentence that the last successful Parse found, without its CR LF, as a new
		/// gtNmeaSentence the caller owns.
		/// </summary>
		public unsafe gtNmeaSentence ReadSentence()
		{
			m_clear_err();
			short len = m_sentence_len();
			sbyte* text = stackalloc sbyte[len];
			// The sentence may wrap around the end of the ring buffer.
			for (int i = 0; i < len; i++)
				text[i] = m_buf[(m_sentence_start + i) % 512];
			gtString str = new gtString(text, len);
			gtNmeaSentence sentence = new gtNmeaSentence();
			sentence.SetSentence(str);
			if (str.ReleaseObject() == 0)
				str.Destroy();
			return sentence;
		}
	}
}
