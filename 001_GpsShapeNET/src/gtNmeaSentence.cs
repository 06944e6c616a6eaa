namespace GpsShapeNET
{
	internal partial class gtNmeaSentence : gtObject
	{
		private gtString	m_sentence;
		private gtString	m_sentence_crlf;
		private gtLinkedList	m_fields;
		private int	m_fields_count;
		private bool	m_sentence_dirty;
		private gtString	m_cmd_str;
		private gtString	m_full_cmd_str;
		private bool	m_fields_populated;

		/// <summary>
		/// Copy constructor: takes the other sentence's text and parses it again, so this object
		/// builds its own field list and command strings instead of sharing them.
		/// </summary>
		public gtNmeaSentence(gtNmeaSentence p_sentence)
		{
			gtString l_sentence = null;

			m_init();
			l_sentence = p_sentence.GetSentence();

			SetSentence(l_sentence);
			// GetSentence hands back a reference the caller owns, so it is released here once
			// SetSentence has taken its own.
			if (l_sentence != null)
				if (l_sentence.ReleaseObject() == 0)
					l_sentence.Delete();
		}

		public unsafe gtNmeaSentence(sbyte* data)
		{
			m_init();
			m_clear_err();
			gtString l_data_str = new gtString(data);

			// SetSentence adds its own reference, so the temporary string made from the raw bytes
			// can be released straight away.
			SetSentence(l_data_str);
			if (l_data_str != null)
				if (l_data_str.ReleaseObject() == 0)
					l_data_str.Delete();
		}

		public gtNmeaSentence()
		{
			m_init();
		}

		public override void Close()
		{
			m_clear_err();

			if (m_sentence != null)
			{
				if (m_sentence.ReleaseObject() == 0)
					m_sentence.Delete();
				m_sentence = null;
			}

			if (m_sentence_crlf != null)
			{
				if (m_sentence_crlf.ReleaseObject() == 0)
					m_sentence_crlf.Delete();
				m_sentence_crlf = null;
			}

			if (m_cmd_str != null)
			{
				if (m_cmd_str.ReleaseObject() == 0)
					m_cmd_str.Delete();
				m_cmd_str = null;
			}

			if (m_full_cmd_str != null)
			{
				if (m_full_cmd_str.ReleaseObject() == 0)
					m_full_cmd_str.Delete();
				m_full_cmd_str = null;
			}

			m_fields_count = 0;
			m_sentence_dirty = false;
			// An empty sentence counts as already parsed, so m_populate_fields has nothing to
			// split out.
			m_fields_populated = true;
			m_fields.Close();
		}

		public gtString GetSentence()
		{
			return GetSentence(false);
		}

		public unsafe void SetSentence(sbyte* sentence)
		{
			m_clear_err();
			gtString l_sentence = new gtString(sentence);
			SetSentence(l_sentence);
			if (l_sentence != null)
				if (l_sentence.ReleaseObject() == 0)
					l_sentence.Delete();
		}

		public void SetSentence(gtString sentence)
		{
			int i;
			int l_count;

			m_clear_err();
			// Close releases the previous text, command strings and fields before anything new is
			// stored, which also resets the field count that the loop below adds to.
			Close();

			if (sentence == null)
				return;

			// Anything shorter than six characters cannot hold the command strings read below, so
			// the object stays empty.
			if (sentence.Len() < 6)
				return;

			sentence.AddReference();

			if (m_sentence != null)
			{
				if (m_sentence.ReleaseObject() == 0)
					m_sentence.Delete();
				m_sentence = null;
			}

			m_sentence = sentence;
			// For "$GPGGA,...", m_cmd_str is "GGA" (three characters from index 3) and
			// m_full_cmd_str is "GPGGA" (five from index 1).
			m_cmd_str = sentence.Mid(3, 3);
			m_full_cmd_str = m_sentence.Mid(1, 5);
			l_count = m_sentence.Len();

			// The field count is the number of commas, so "$GPGGA,a,b" has 2 fields; fields are
			// not split out until they are first needed.
			for (i = 0; i < l_count; i++)
			{
				if (m_sentence.GetChar(i) == ',')
					m_fields_count++;
			}

			m_fields.Close();
			m_fields_populated = false;
		}

		public void SetField(int inx, double v, int decimals)
		{
			gtString l_field = new gtString(v, decimals);
			SetField(inx, l_field);
			if (l_field != null)
				if (l_field.ReleaseObject() == 0)
					l_field.Delete();
		}

		public void SetField(int inx, int v)
		{
			gtString l_field = new gtString(v);
			SetField(inx, l_field);
			if (l_field != null)
				if (l_field.ReleaseObject() == 0)
					l_field.Delete();
		}

		public unsafe void SetField(int inx, sbyte* field)
		{
			gtString l_field = new gtString(field);
			SetField(inx, l_field);
			if (l_field != null)
				if (l_field.ReleaseObject() == 0)
					l_field.Delete();
		}

		public void SetField(int inx, gtString field)
		{
			int max_inx;

			m_clear_err();

			// Fields must be split out of the current text before one is replaced, or the other
			// fields would be lost when the sentence is rebuilt.
			m_populate_fields();

			// The field index is stored as the list handle, so a later write to the same index
			// removes the old entry first.
			field.SetHandle(inx);

			if (m_fields.Exists(inx))
				m_fields.Remove(inx);

			m_fields.Insert(field, -1, false);

			max_inx = m_fields_count;

			// Writing an index past the current count raises the count to that index; a lower
			// index leaves the count unchanged.
			if (max_inx <= inx)
				m_fields_count = inx;
			else
				m_fields_count = max_inx;

			m_sentence_dirty = true;
		}

		public short GetCount()
		{
			m_clear_err();
			return (short)m_fields_count;
		}

		public gtString GetCmdStr()
		{
			m_clear_err();
			if (m_cmd_str != null)
				m_cmd_str.AddReference();
			return m_cmd_str;
		}

		public unsafe void SetCmdStr(sbyte* cmd)
		{
			gtString cmd_str = new gtString(cmd);
			SetCmdStr(cmd_str);
			if (cmd_str != null)
				if (cmd_str.ReleaseObject() == 0)
					cmd_str.Delete();
		}

		public gtString GetFullCmdStr()
		{
			m_clear_err();

			if (m_full_cmd_str != null)
				m_full_cmd_str.AddReference();

			return m_full_cmd_str;
		}

		/// <summary>
		/// Splits an NMEA ddmm.mmmm value. For 4807.038, degrees are 48 and minutes 7, and the
		/// fraction of a minute comes back as seconds (0.038 × 60 = 2.28). A null string gives all
		/// zeros.
		/// </summary>
		public static void ParseDDMM(gtString nmea_str, ref short degrees, ref short minutes, ref double seconds)
		{
			short l_degrees = 0;
			short l_minutes = 0;
			double l_seconds = 0.0;
			int l_ddmmss;

			double l_nmea_value;

			if (nmea_str != null)
			{
				l_nmea_value = nmea_str.ToDouble();
				l_ddmmss = (int)l_nmea_value;

				l_minutes = (short)(l_ddmmss - ((l_ddmmss / 100) * 100));
				l_degrees = (short)((l_ddmmss - l_minutes) / 100);
				l_seconds = (l_nmea_value - l_ddmmss) * 60;
			}

			degrees = l_degrees;
			minutes = l_minutes;
			seconds = l_seconds;
		}

		private void m_init()
		{
			m_sentence = null;
			m_sentence_crlf = null;
			m_fields = new gtLinkedList();
			m_cmd_str = null;
			m_full_cmd_str = null;
			m_fields_count = 0;
			m_sentence_dirty = false;
			m_fields_populated = true;
		}
	}
}
