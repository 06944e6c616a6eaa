// gtString.cs

namespace GpsToolsNET {
    using System;
    using System.Runtime.InteropServices;
    using System.Globalization;

    /// <summary>
    /// Wraps one .NET string and converts between it and single-byte character data. The
    /// constructors fix the text from one of several sources: a string, an int, a double rounded to
    /// a number of decimals, or a byte buffer with an explicit length. They can also join up to
    /// three gtString objects or zero-terminated SByte buffers, reading null parts as empty.
    /// Parsing, substring, character and comparison methods only read that text. CharString builds
    /// a zero-terminated byte copy once and caches it in m_char_string until OnFinalize frees it
    /// through Module1.delete. Every constructor destroys the half-built object if its body throws.
    /// </summary>
    class gtString : gtObject {
        /// <summary>
        /// Set only in the constructors, so the text never changes after creation and the cached
        /// byte copy stays in step with it.
        /// </summary>
        private string m_pString;
        /// <summary>
        /// Null until CharString is first called. After that it points to memory from Module1.@new
        /// that this object owns.
        /// </summary>
        private unsafe SByte* m_char_string;

        public unsafe gtString(string a) {
            bool fail = true;
            try {
                m_char_string = null;
                m_pString = a;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        /// <summary>
        /// Formats with the current culture's integer formatting, so -42 gives "-42".
        /// </summary>
        public unsafe gtString(int v) {
            bool fail = true;
            try {
                m_char_string = null;
                m_pString = v.ToString();
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        /// <summary>
        /// decimals must be between 0 and 15, or Math.Round throws ArgumentOutOfRangeException. The
        /// finally block then destroys the object and the exception reaches the caller.
        /// </summary>
        public unsafe gtString(double v, int decimals) {
            bool fail = true;
            try {
                m_char_string = null;
                // Rounding happens before ToString, so 2.345 with 2 decimals gives "2.35" or
                // "2.34" under banker's rounding, formatted with the '.' that ToDouble reads.
                double value = Math.Round(v, decimals);
                m_pString = value.ToString(CultureInfo.InvariantCulture);
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        /// <summary>
        /// Joins a, b and e in that order. A null argument adds nothing, so (null, "x", null) gives
        /// "x".
        /// </summary>
        public unsafe gtString(gtString a, gtString b, gtString e) {
            bool fail = true;
            try {
                m_char_string = null;
                m_create(a, b, e);
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        public unsafe gtString(gtString a, gtString b) {
            bool fail = true;
            try {
                m_char_string = null;
                string first;
                if(a != null) {
                    first = a.m_pString;
                } else {
                    first = string.Empty;
                }
                string second;
                if(b != null) {
                    second = b.m_pString;
                } else {
                    second = string.Empty;
                }
                string third = string.Empty;
                m_pString = first + second + third;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        /// <summary>
        /// Copies the text of a; a null a gives an empty string.
        /// </summary>
        public unsafe gtString(gtString a) {
            bool fail = true;
            try {
                m_char_string = null;
                string first;
                if(a != null) {
                    first = a.m_pString;
                } else {
                    first = string.Empty;
                }
                string third;
                string second = string.Empty;
                third = string.Empty;
                m_pString = first + second + third;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        /// <summary>
        /// Each pointer is read up to its first zero byte and decoded by the string(sbyte*)
        /// constructor. Null pointers add nothing.
        /// </summary>
        public unsafe gtString(SByte* a, SByte* b, SByte* e) {
            bool fail = true;
            try {
                m_char_string = null;
                m_create(a, b, e);
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        public unsafe gtString(SByte* a, SByte* b) {
            bool fail = true;
            try {
                m_char_string = null;
                string first;
                if(a != null) {
                    first = new string(a);
                } else {
                    first = string.Empty;
                }
                string second;
                if(b != null) {
                    second = new string(b);
                } else {
                    second = string.Empty;
                }
                string third = string.Empty;
                m_pString = first + second + third;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        public unsafe gtString(SByte* a) {
            bool fail = true;
            try {
                m_char_string = null;
                string first;
                if(a != null) {
                    first = new string(a);
                } else {
                    first = string.Empty;
                }
                string third;
                string second = string.Empty;
                third = string.Empty;
                m_pString = first + second + third;
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        /// <summary>
        /// Reads exactly len bytes from data, so no zero terminator is needed.
        /// </summary>
        public unsafe gtString(SByte* data, int len) {
            bool fail = true;
            try {
                m_char_string = null;
                m_pString = new string(data, 0, len);
                fail = false;
            } finally {
                if(fail) {
                    ((gtObject) this).Destroy();
                }
            }
        }
        public double ToDouble() {
            double ret;
            // Empty text, and any text that double.Parse rejects, both give 0.0. For example,
            // "12.5" gives 12.5 and "1.5e3" gives 1500, but "1,234" gives 0.0 because
            // NumberStyles.Float allows no group separators. The format comes from a fixed culture
            // ID, so the result does not follow the machine's culture.
            if(m_pString.Length != 0) {
                try {
                    NumberFormatInfo format = new CultureInfo(1033).NumberFormat;
                    ret = double.Parse(m_pString, NumberStyles.Float, format);
                } catch(Exception) {
                    return 0.0;
                }
            } else {
                return 0.0;
            }
            return ret;
        }
        public short ToShort() {
            // The int result is cast to short and keeps only its low 16 bits, so "70000" gives
            // 4464.
            return (short)ToInt();
        }
        public int ToInt() {
            int Index;
            int len;
            int ret = 0;
            len = (short)(m_pString.Length);
            if(len != 0) {
                Index = 0;
                if(Index < len) {
                    do {
                        char it;
                        SByte ch = 0;
                        if((Index < (short)(m_pString.Length)) && (Index >= 0)) {
                            ch = (SByte)(m_pString[Index]);
                        }
                        it = (char)ch;
                        // Subtracting '0' and casting to ushort makes any character below '0' wrap
                        // to a large value. One test therefore rejects everything outside '0'..'9'
                        // and ends the scan.
                        if((ushort)(it - '0') > 9) {
                            break;
                        }
                        // Accumulates the leading digits: "42x" goes 0 → 4 → 42 and stops at 'x'.
                        // A sign is not a digit, so "-5" gives 0, and empty text also gives 0.
                        ret = it + ret * 10 - 48;
                        Index = Index + 1;
                    } while(Index < len);
                }
            }
            return ret;
        }
        public short Len() {
            return (short)(m_pString.Length);
        }
        public gtString Mid(short inx, short len) {
            gtString ret;
            try {
                // A len of 0 means "to the end": on "abcdef", Mid(2, 0) gives "cdef" and Mid(1, 3)
                // gives "bcd". A start or length outside the text makes Substring throw, and the
                // result is then null, so callers must check for null.
                if(len == 0) {
                    ret = new gtString(m_pString.Substring(inx));
                } else {
                    ret = new gtString(m_pString.Substring(inx, len));
                }
            } catch(Exception) {
                return null;
            }
            return ret;
        }
        public gtString Mid(short inx) {
            return Mid(inx, 0);
        }
        public SByte GetChar(int inx) {
            SByte ret = 0;
            // An index outside the text gives 0, the same value a terminator would have.
            if((inx < (short)(m_pString.Length)) && (inx >= 0)) {
                ret = (SByte)(m_pString[inx]);
            }
            return ret;
        }
        /// <summary>
        /// dest must hold len bytes. At most len - 1 characters are copied, followed by a zero
        /// byte. With "hello", len 4 gives "hel" plus a terminator, while len 10 gives the whole
        /// word with a zero at dest[5].
        /// </summary>
        public unsafe void CopyToArray(SByte* dest, int len) {
            int inx;
            int sz = m_pString.Length;
            if(sz >= len) {
                sz = len - 1;
            }
            dest[sz] = 0;
            inx = 0;
            if(inx < sz) {
                do {
                    SByte ch = 0;
                    if((inx < (short)(m_pString.Length)) && (inx >= 0)) {
                        ch = (SByte)(m_pString[inx]);
                    }
                    dest[inx] = ch;
                    inx = inx + 1;
                } while(inx < sz);
            }
        }
        public unsafe SByte* CharString() {
            // The copy is built on the first call only, and later calls return the same pointer.
            // The buffer belongs to this object and is freed in OnFinalize, so callers must
            // neither free it nor use it after Destroy.
            if(m_char_string == null) {
                int i;
                int sz = (short)(m_pString.Length);
                // One extra byte holds the zero terminator at index sz.
                m_char_string = (SByte*)Module1.@new((uint)(sz + 1));
                m_char_string[sz] = 0;
                i = 0;
                if(i < sz) {
                    do {
                        m_char_string[i] = (SByte)(m_pString[i]);
                        i = i + 1;
                    } while(i < sz);
                }
            }
            return m_char_string;
        }
        [return : MarshalAs(UnmanagedType.U1)]
        public bool Compare(gtString other, int len) {
            // other must not be null. The comparison ignores case and checks at most len
            // characters from the start of each string: "GPSmap" and "gpsx" match with len 3 but
            // not with len 4.
            return (string.Compare(m_pString, 0, other.m_pString, 0, len, true) == 0);
        }
        [return : MarshalAs(UnmanagedType.U1)]
        public bool Compare(gtString other) {
            return (string.Compare(m_pString, other.m_pString, true) == 0);
        }
        [return : MarshalAs(UnmanagedType.U1)]
        public unsafe bool Compare(SByte* other, int len) {
            return (string.Compare(m_pString, 0, new string(other), 0, len, true) == 0);
        }
        [return : MarshalAs(UnmanagedType.U1)]
        public unsafe bool Compare(SByte* other) {
            // other is read up to its first zero byte, and the whole texts are then compared
            // without regard to case.
            return (string.Compare(m_pString, new string(other), true) == 0);
        }
        public string TString() {
            return m_pString;
        }
        public string NETGetString() {
            return m_pString;
        }
        /// <summary>
        /// Null arguments count as empty, so the result is a, b and e joined in order.
        /// </summary>
        private void m_create(gtString a, gtString b, gtString e) {
            string third;
            string second;
            string first;
            if(a != null) {
                first = a.m_pString;
            } else {
                first = string.Empty;
            }
            if(b != null) {
                second = b.m_pString;
            } else {
                second = string.Empty;
            }
            if(e != null) {
                third = e.m_pString;
            } else {
                third = string.Empty;
            }
            m_pString = first + second + third;
        }
        private unsafe void m_create(SByte* a, SByte* b, SByte* e) {
            string third;
            string second;
            string first;
            if(a != null) {
                first = new string(a);
            } else {
                first = string.Empty;
            }
            if(b != null) {
                second = new string(b);
            } else {
                second = string.Empty;
            }
            if(e != null) {
                third = new string(e);
            } else {
                third = string.Empty;
            }
            m_pString = first + second + third;
        }
        private unsafe void m_init() {
            m_char_string = null;
        }
        /// <summary>
        /// Hides gtObject.Destroy. Because OnFinalize is virtual, both this method and
        /// gtObject.Destroy reach the override below.
        /// </summary>
        public new void Destroy() {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
        /// <summary>
        /// Also frees the byte copy that CharString made.
        /// </summary>
        protected override unsafe void OnFinalize() {
            // The base chain runs first, and the byte copy is freed after it. The field is then
            // nulled, so a later CharString call would allocate a new copy.
            base.OnFinalize();
            Module1.delete(m_char_string);
            m_char_string = null;
        }
    }
}
