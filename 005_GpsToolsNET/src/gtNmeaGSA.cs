/*
 * Holds the fix type and the three dilution-of-precision values of a GSA record plus a counted
 * sentence reference, all of which Close releases or resets.
 */
using System;

namespace GpsToolsNET
{
	internal class gtNmeaGSA : gtObject
	{
		private int m_fix_type;
		private double m_pdop;
		private double m_hdop;
		private double m_vdop;
		private gtNmeaSentence m_sentence;
		private bool m_sentence_dirty;

		/// <summary>
		/// fail stays true only if an exception leaves the try before its last line; in that case
		/// Destroy runs before the exception goes on.
		/// </summary>
		public gtNmeaGSA()
		{
			bool fail = true;

			try
			{
				m_fix_type = 0;
				m_pdop = 0;
				m_hdop = 0;
				m_vdop = 0;
				m_sentence = null;
				m_sentence_dirty = true;
				fail = false;
			}
			finally
			{
				if (fail) Destroy();
			}
		}

		/// <summary>
		/// Releases the held sentence, destroying it only when ReleaseObject returns 0, then resets
		/// every value and marks the record dirty.
		/// </summary>
		override public void Close()
		{
			gtNmeaSentence old_sentence = m_sentence;
			if (old_sentence != null)
			{
				if (old_sentence.ReleaseObject() == 0)
				{
					old_sentence = m_sentence;
					if (old_sentence != null) old_sentence.Destroy();
				}
				m_sentence = null;
			}
			m_fix_type = 0;
			m_pdop = 0;
			m_hdop = 0;
			m_vdop = 0;
			m_sentence_dirty = true;
		}
	
		public void SetFixType(int v)
		{
			m_fix_type = v;
		}

		public void SetPDOP(double v)
		{
			m_pdop = v;
		}

		public void SetHDOP(double v)
		{
			m_hdop = v;
		}

		public void SetVDOP(double v)
		{
			m_vdop = v;
		}

		private void m_init()
		{
			m_fix_type = 0;
			m_pdop = 0;
			m_hdop = 0;
			m_vdop = 0;
			m_sentence = null;
			m_sentence_dirty = true;
		}

		public void gtNmeaGSA_release()
		{
			GC.SuppressFinalize(this);
			this.Close();
		}
	}
}
