/*
 * Holds a managed string that never changes after construction and offers the parsing, slicing,
 * comparison and byte-buffer conversions that pointer-based callers use. Constructors build the
 * text from a .NET string, a number, up to three gtString parts or up to three zero-terminated
 * sbyte pointers, and treat null parts as empty. CharString makes a zero-terminated single-byte
 * copy in unmanaged memory on its first call. That copy is cached for the object's life and freed
 * in OnFinalize.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace GpsShapeNET
{
	internal class gtString : gtObject
	{
		/// <summary>
		/// Assigned only by the constructors and m_create, which keeps the cached byte copy in step
		/// with it.
		/// </summary>
		string m_pString=null;
		/// <summary>
		/// Stays null until CharString first runs; after that it points to memory from
		/// Marshal.AllocHGlobal that this object holds until it is destroyed.
		/// </summary>
		unsafe sbyte *m_char_string=null;

		/// ------------------------------------

		public unsafe gtString(string a)
		{
			bool constructed = false;
			try
			{
				m_char_string = null;
				m_pString = a;
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		/// <summary>
		/// Use for all integers
		/// </summary>
		/// <param name="v"></param>
		public unsafe gtString(int v)
		{
			bool constructed = false;
			try
			{
				m_char_string = null;
				m_pString = v.ToString();
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		public unsafe gtString(double v,int decimals)
		{
			bool constructed = false;
			try
			{
				m_char_string = null;
				// Rounds before formatting, e.g. 3.14159 with 2 decimals gives "3.14"; the invariant
				// culture keeps the '.' separator that ToDouble reads, whatever the machine settings.
				m_pString = Math.Round(v, decimals).ToString(CultureInfo.InvariantCulture);
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		public unsafe gtString(gtString a, gtString b, gtString c)
		{
			bool constructed = false;
            try
            {
                m_char_string = null;
                // Joins a, b and c in that order, with null parts read as empty.
                m_create(a, b, c);
				constructed = true;
            }
			finally
			{
				if (!constructed) Dispose();
			}
		}

        public unsafe gtString(gtString a, gtString b)
        {
			bool constructed = false;
            try
            {
                m_char_string = null;
                string b_str, a_str, z_str;
                if (a != null) a_str = a.m_pString;
                else a_str = string.Empty;

                if (b != null) b_str = b.m_pString;
                else b_str = string.Empty;

                z_str = string.Empty;

                // The third part is always empty, so the text is a followed by b.
                m_pString = string.Concat(a_str,b_str, z_str);
				constructed = true;
            }
			finally
			{
				if (!constructed) Dispose();
			}
        }

        public unsafe gtString(gtString a)
        {
			bool constructed = false;
            try
            {
                m_char_string = null;
                string b_str, a_str, z_str;
                if (a != null) a_str = a.m_pString;
                else a_str = string.Empty;

                b_str = string.Empty;
                z_str = string.Empty;

                m_pString = string.Concat(a_str, b_str, z_str);
				constructed = true;
            }
			finally
			{
				if (!constructed) Dispose();
			}
        }

        public unsafe gtString(sbyte* a, sbyte* b, sbyte* c)
        {
			bool constructed = false;
			try
			{
				m_char_string = null;
                m_create(a, b, c);
				constructed = true;
			   }
			finally
			{
				if (!constructed) Dispose();
			}
        }

		public unsafe gtString(sbyte *a,sbyte *b)
		{
			bool constructed = false;
			try
			{
				m_char_string = null;

                string b_str,a_str,z_str;
                // Each pointer is read up to its first zero byte; a null pointer adds nothing.
                if (a != null) a_str = new string(a); else a_str = string.Empty;
                if (b != null) b_str = new string(b); else b_str = string.Empty;
                z_str = string.Empty;

                m_pString = string.Concat(a_str, b_str, z_str);
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

        public unsafe gtString(sbyte* a)
        {
			bool constructed = false;
			try
			{
				m_char_string = null;

                string b_str, a_str, z_str;
                if (a != null) a_str = new string(a); else a_str = string.Empty;
                b_str = string.Empty;
                z_str = string.Empty;

                m_pString = string.Concat(a_str, b_str, z_str);
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
        }

		public unsafe gtString(sbyte* data, int len)
		{
			bool constructed = false;
			try
			{
				m_char_string = null;
                // Exactly len bytes are read from data, so no terminator is needed.
                m_pString = new string(data,0,len);
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		/// ------------------------------------

		public double ToDouble()
		{
			// Parses with the number format of culture 1033, so '.' is the decimal point and a
			// leading sign is accepted. Example: "+12.5" gives 12.5, while "1,234" or "abc" fail
			// and give 0.
			if (m_pString.Length == 0) return 0.0;

			try
			{
				//NumberFormatInfo can handle '+'
				NumberFormatInfo format = new System.Globalization.CultureInfo(1033).NumberFormat;
				return double.Parse(m_pString, System.Globalization.NumberStyles.Float, format);
			}
			catch (Exception) { ; }

			return 0.0;
		}

		/// <summary>
		/// For reading values like year, month day
		/// </summary>
		/// <returns></returns>
		/// ------------------------------------

		public short ToShort()
		{
			// The cast keeps the low 16 bits, e.g. 70000 becomes 4464.
			return (short)ToInt();
		}

		/// ------------------------------------

		public int ToInt()
		{
			// Reads decimal digits only until the first non-digit. Example: "123abc" gives 123,
			// while "-5" and "" give 0.
			int v, max;
			int v1 = 0;

			max = (short)m_pString.Length;

			v = 0;
			if (max > 0) do
			{
				char c;
				sbyte t = 0;

				if (v < (short)m_pString.Length && v >= 0) t = (sbyte)m_pString[v];
				c = (char)t;

				// Characters below '0' wrap to large unsigned values, so this one test rejects
				// anything outside '0' to '9'.
				if ((char)((ushort)c - 48) >= 10)
					break;

				v1 = c + v1 * 10 - 48;

				v++;
			} while (v < max);

			return (v1);
		}

		/// ------------------------------------
		#region Mid, Len
		public short Len()
		{
			return (short)m_pString.Length;
		}

		public gtString Mid(short inx, short len)
		{
			gtString c;

			try
			{
				// inx is 0-based and len 0 means the rest of the string. Example: "ABCDEF" with
				// 2,3 gives "CDE", and with 2 alone gives "CDEF"; an out-of-range index or length
				// gives null.
				if(len==0)
				{
					c=new gtString(m_pString.Substring(inx));
				}
				else
				{
					c=new gtString(m_pString.Substring(inx, len));
				}
			}
			catch(Exception)
			{return null;}

			return c;
		}

    
		public gtString Mid(short inx)
		{
			return(Mid(inx, 0));
		}
		#endregion
		/// ------------------------------------

		public sbyte GetChar(int inx)
		{
			sbyte t = 0;
			// Returns 0 outside the string and keeps only the low byte of each character.
			if (inx < (short)m_pString.Length && inx >= 0) t = (sbyte)m_pString[inx];
			return t;
		}	

		/// ------------------------------------

		public unsafe void CopyToArray(sbyte *dest, int len)
		{
			int t;
			int v = m_pString.Length;

			// At most len-1 characters are copied and a zero follows them, so dest must hold len
			// bytes with len at least 1. Example: "HELLO" with len 4 writes "HEL" and a zero.
			if (v >= len) v = len - 1;

			/// Put a null at the very end
			dest[v] = 0;

			t = 0;
			if (v > 0) do
			{
				sbyte c = 0;
				if (t < (short)m_pString.Length && t >= 0) c = (sbyte)m_pString[t];
				dest[t] = c;

				t++;
			}while (t < v);
		}
		/// ------------------------------------

		public unsafe sbyte *CharString()
		{
			//This will stay alive as long as this object exists
			if (m_char_string == null)
			{
				int v, max;

				// Each character is cast to sbyte, so only its low byte survives in the copy.
				max = (short)m_pString.Length;

                // One extra byte holds the terminating zero.
                void* buffer = (void*)Marshal.AllocHGlobal(max + 1);
				m_char_string = (sbyte*)buffer;
				((sbyte*)buffer)[max] = 0;

				v = 0;
				while (v < max)
				{
					m_char_string[v] = (sbyte)m_pString[v];
					v++;
				}
			}
            return m_char_string;
		}

		/// ------------------------------------
		#region Compare

		///The input length is the length of target to be compares
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Compare(gtString target, int len)
		{
			// Case-insensitive, over at most len characters of each string from the start.
			// Example: "GPGGA,1" against "gpgga" with len 5 is true.
			int v = string.Compare(m_pString,0, target.m_pString,0, len, true);

			return (v == 0) ? true : false;
		}

		/// This overload is for comparing strings
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Compare(gtString target)
		{
			int v  = string.Compare(m_pString,target.m_pString,true);
			
			return (v == 0) ? true : false;
		}


		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Compare(sbyte* target, int len)
		{
			//Need to send through the length of the input string
			int v = string.Compare(m_pString,0, new string(target),0, len, true);
			
			return (v == 0) ? true : false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Compare(sbyte* target)
		{
			int v  = string.Compare(m_pString,new string(target),true);
			
			return (v == 0) ? true : false;
		}
		#endregion
		/// ------------------------------------
		#region Netspecific

		public string TString()
		{
			// Returns the same string as NETGetString.
			return m_pString;
		}

		public string NETGetString()
		{
			return m_pString;
		}

		#endregion
		/// ------------------------------------
		#region PrivateFuncs

		private void m_create(gtString a, gtString b, gtString c)
		{
			string zc,zb,za;

            if (a != null) za = a.m_pString;
            else za = string.Empty;

            if (b != null) zb = b.m_pString;
            else zb = string.Empty;

            if (c != null) zc = c.m_pString;
            else zc = string.Empty;

			// Null parts count as empty, so three nulls give an empty string.
			m_pString = za + zb + zc;
		}

		private unsafe void m_create(sbyte* a, sbyte* b, sbyte* c)
		{
			string zc,zb,za;

			if(a!=null) za=new string(a);
            else za = string.Empty;

			if(b!=null) zb=new string(b);
            else zb = string.Empty;

            if(c!=null) zc=new string(c);
            else zc = string.Empty;

			m_pString=za + zb + zc;
		}

		/// ------------------------------------
		///

		private unsafe void m_init()
		{
			m_char_string = null;
		}

		/// <summary>
		/// Also frees the byte copy that CharString made.
		/// </summary>
		protected override unsafe void OnFinalize()
		{
			base.OnFinalize();
			// Hands the cached pointer to Module1.delete, then nulls it so a later pass finds
			// nothing to free.
			Module1.delete(m_char_string);
			m_char_string = null;
		}


		#endregion
		/// ------------------------------------

	}
}
