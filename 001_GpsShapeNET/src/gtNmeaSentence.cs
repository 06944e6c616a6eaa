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
					l_sentence.Destroy();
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
					l_data_str.Destroy();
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
					m_sentence.Destroy();
				m_sentence = null;
			}

			if (m_sentence_crlf != null)
			{
				if (m_sentence_crlf.ReleaseObject() == 0)
					m_sentence_crlf.Destroy();
				m_sentence_crlf = null;
			}

			if (m_cmd_str != null)
			{
				if (m_cmd_str.ReleaseObject() == 0)
					m_cmd_str.Destroy();
				m_cmd_str = null;
			}

			if (m_full_cmd_str != null)
			{
				if (m_full_cmd_str.ReleaseObject() == 0)
					m_full_cmd_str.Destroy();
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
					l_sentence.Destroy();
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
					m_sentence.Destroy();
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
					l_field.Destroy();
		}

		public void SetField(int inx, int v)
		{
			gtString l_field = new gtString(v);
			SetField(inx, l_field);
			if (l_field != null)
				if (l_field.ReleaseObject() == 0)
					l_field.Destroy();
		}

		public unsafe void SetField(int inx, sbyte* field)
		{
			gtString l_field = new gtString(field);
			SetField(inx, l_field);
			if (l_field != null)
				if (l_field.ReleaseObject() == 0)
					l_field.Destroy();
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
					cmd_str.Destroy();
		}

		public gtString GetFullCmdStr()
		{
			m_clear_err();

			if (m_full_cmd_str != null)
				m_full_cmd_str.AddReference();

			return m_full_cmd_str;
		}

		/// <summary>
		/// Field 0 is the address ("$GPGGA"), field n the text after the n-th comma, with the
		/// "*hh" checksum cut from the last one. The field comes back with an added reference, or
		/// null when the sentence has no such field.
		/// </summary>
		public gtString GetField(int inx)
		{
			m_clear_err();
			m_populate_fields();
			return (gtString)m_fields.GetByHandle(inx);
		}

		/// <summary>
		/// Sentence code from the three letters after the talker, which is ignored: RMC 1, GLL 2,
		/// GGA 3, GSV 4, GSA 5, VTG 6, anything else 0.
		/// </summary>
		public int GetCmd()
		{
			m_clear_err();
			if (m_cmd_str == null)
				return 0;

			switch (m_cmd_str.TString())
			{
				case "RMC": return 1;
				case "GLL": return 2;
				case "GGA": return 3;
				case "GSV": return 4;
				case "GSA": return 5;
				case "VTG": return 6;
			}
			return 0;
		}

		/// <summary>
		/// After SetField or SetCmdStr the text is rebuilt from the fields with a fresh "*hh"
		/// checksum; otherwise it is the text as set. With crlf the text ends in CR LF. The caller
		/// gets an added reference, or null when there is no sentence.
		/// </summary>
		public gtString GetSentence(bool crlf)
		{
			m_clear_err();
			if (m_sentence_dirty)
				m_build_sentence();

			if (m_sentence == null)
				return null;

			if (!crlf)
			{
				m_sentence.AddReference();
				return m_sentence;
			}

			if (m_sentence_crlf == null)
				m_sentence_crlf = new gtString(m_sentence.TString() + "\r\n");
			m_sentence_crlf.AddReference();
			return m_sentence_crlf;
		}

		/// <summary>
		/// Takes the full command ("GPGGA") or only the sentence code ("GGA"), which keeps the
		/// present talker ("GP" when there is none), and makes "$" plus the full command field 0.
		/// </summary>
		public void SetCmdStr(gtString cmd)
		{
			string l_talker = "GP";
			string l_full;
			gtString l_address;

			m_clear_err();
			if (cmd == null)
				return;

			if (m_full_cmd_str != null && m_full_cmd_str.Len() >= 2)
				l_talker = m_full_cmd_str.TString().Substring(0, 2);

			if (cmd.Len() <= 3)
				l_full = l_talker + cmd.TString();
			else
				l_full = cmd.TString();

			if (m_cmd_str != null)
				if (m_cmd_str.ReleaseObject() == 0)
					m_cmd_str.Destroy();

			if (m_full_cmd_str != null)
				if (m_full_cmd_str.ReleaseObject() == 0)
					m_full_cmd_str.Destroy();

			m_full_cmd_str = new gtString(l_full);
			m_cmd_str = m_full_cmd_str.Mid(2, 3);

			l_address = new gtString("$" + l_full);
			SetField(0, l_address);
			if (l_address.ReleaseObject() == 0)
				l_address.Destroy();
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

		/// <summary>
		/// Splits the text at the commas into fields whose handle is their index; the last field
		/// ends at "*" (the checksum) or at CR LF.
		/// </summary>
		private void m_populate_fields()
		{
			string[] l_parts;
			string l_last;
			int l_end;
			int i;

			if (m_fields_populated)
				return;

			m_fields.Close();
			m_fields_populated = true;
			if (m_sentence == null)
				return;

			l_parts = m_sentence.TString().Split(',');
			l_last = l_parts[l_parts.Length - 1];
			l_end = l_last.IndexOfAny(new char[] { '*', '\r', '\n' });
			if (l_end >= 0)
				l_parts[l_parts.Length - 1] = l_last.Substring(0, l_end);

			for (i = 0; i < l_parts.Length; i++)
			{
				gtString l_field = new gtString(l_parts[i]);
				l_field.SetHandle(i);
				m_fields.Insert(l_field, -1, false);
				if (l_field.ReleaseObject() == 0)
					l_field.Destroy();
			}
		}

		/// <summary>
		/// Joins fields 0 to the field count with commas (a field never set stays empty) and adds
		/// "*" and the checksum: the XOR of every character between "$" and "*", as two hex digits.
		/// </summary>
		private void m_build_sentence()
		{
			System.Text.StringBuilder l_text = new System.Text.StringBuilder();
			int l_checksum = 0;
			int i;

			m_sentence_dirty = false;
			m_populate_fields();
			if (m_fields.Count() == 0)
				return;

			for (i = 0; i <= m_fields_count; i++)
			{
				gtString l_field = (gtString)m_fields.GetByHandle(i);
				if (i > 0)
					l_text.Append(',');
				if (l_field != null)
				{
					l_text.Append(l_field.TString());
					if (l_field.ReleaseObject() == 0)
						l_field.Destroy();
				}
			}

			for (i = (l_text[0] == '$') ? 1 : 0; i < l_text.Length; i++)
				l_checksum ^= l_text[i];
			l_text.Append('*').Append(l_checksum.ToString("X2"));

			if (m_sentence != null)
				if (m_sentence.ReleaseObject() == 0)
					m_sentence.Destroy();
			m_sentence = new gtString(l_text.ToString());

			if (m_sentence_crlf != null)
			{
				if (m_sentence_crlf.ReleaseObject() == 0)
					m_sentence_crlf.Destroy();
				m_sentence_crlf = null;
			}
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
