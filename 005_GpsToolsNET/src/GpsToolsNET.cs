/*
 * Wraps a GPS toolkit for .NET and supplies the support objects behind it. Position and GpsFix
 * forward their getters, setters and calculations to an internal gtPosition or gtGpsFix, and most
 * members call m_check_error right after the native call. gtNmeaParser takes raw bytes into a
 * 512-byte ring buffer and pulls out complete "$...\r\n" sentences, accepting each one only after
 * an XOR checksum test. gtEvent, gtThread, gtFifoList, gtDataObject and gtVariant build on
 * gtObject. Objects they hold are shared by reference counts: AddReference takes a reference, and
 * when ReleaseObject returns zero the object is destroyed.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GpsToolsNET
{

    public partial class Position
    {
        /// <summary>
        /// The native position that every member reads and writes. The internal constructor shares
        /// the instance it is given, and the other two constructors create their own.
        /// </summary>
        private gtPosition m_gtPosition;
        /// <summary>
        /// Stores the given gtPosition without copying it, so changes made through this wrapper are
        /// seen by every other holder of that instance, such as the GpsFix it came from.
        /// </summary>
        internal Position(gtPosition position)
        {
            m_gtPosition = position;
        }
        /// <summary>
        /// Duplicates the source's native position with Copy, so the two wrappers change
        /// independently afterwards. A null objPosition throws NullReferenceException when its
        /// field is read.
        /// </summary>
        public Position(Position objPosition)
        {
            m_gtPosition = objPosition.m_gtPosition.Copy();
        }
        public Position()
        {
            m_gtPosition = new gtPosition(false);
        }
        /// <summary>
        /// The out parameters are zeroed first because C# requires them to be assigned before they
        /// are passed by ref. GetLatitudeDMS fills them and hemi, and hemi is converted to a .NET
        /// string before m_check_error runs.
        /// </summary>
        public void LatitudeDMS(out short Degrees, out short Minutes, out double Seconds, out string Hemisphere)
        {
            gtString hemi = null;
            Degrees = 0;
            Minutes = 0;
            Seconds = 0;
            m_gtPosition.GetLatitudeDMS(ref Degrees, ref Minutes, ref Seconds, ref hemi);
            Hemisphere = hemi.NETGetString();
            m_check_error();
        }
        /// <summary>
        /// Works the same way as LatitudeDMS, but for longitude.
        /// </summary>
        public void LongitudeDMS(out short Degrees, out short Minutes, out double Seconds, out string Hemisphere)
        {
            gtString hemi = null;
            Degrees = 0;
            Minutes = 0;
            Seconds = 0;
            m_gtPosition.GetLongitudeDMS(ref Degrees, ref Minutes, ref Seconds, ref hemi);
            Hemisphere = hemi.NETGetString();
            m_check_error();
        }
        /// <summary>
        /// frm is passed to the native formatter unchanged. The error check runs before the native
        /// string is converted and returned.
        /// </summary>
        public string LatitudeString(short frm)
        {
            gtString text;
            text = m_gtPosition.GetLatitudeString(frm);
            m_check_error();
            return text.NETGetString();
        }
        public string LongitudeString(short frm)
        {
            gtString text;
            text = m_gtPosition.GetLongitudeString(frm);
            m_check_error();
            return text.NETGetString();
        }
        /// <summary>
        /// frm is handed to GetAltitude unchanged and picks how the native side reports the
        /// altitude.
        /// </summary>
        public double Altitude(short frm)
        {
            double altitude;
            altitude = m_gtPosition.GetAltitude(frm);
            m_check_error();
            return altitude;
        }
        /// <summary>
        /// The hemisphere text is wrapped in a new gtString for the native setter. The parts are
        /// doubles, so the caller may pass fractional degrees or minutes.
        /// </summary>
        public void SetLatitudeDMS(double Degrees, double Minutes, double Seconds, string Hemisphere)
        {
            m_gtPosition.SetLatitudeDMS(Degrees, Minutes, Seconds, new gtString(Hemisphere));
            m_check_error();
        }
        public void SetLongitudeDMS(double Degrees, double Minutes, double Seconds, string Hemisphere)
        {
            m_gtPosition.SetLongitudeDMS(Degrees, Minutes, Seconds, new gtString(Hemisphere));
            m_check_error();
        }
        public void SetAltitude(double Alt, short frm)
        {
            m_gtPosition.SetAltitude(Alt, frm);
            m_check_error();
        }
        /// <summary>
        /// Latitude in radians, read and written directly. The Latitude property below is the same
        /// value in degrees.
        /// </summary>
        public double LatitudeRads
        {
            get
            {
                double latitude;
                latitude = m_gtPosition.GetLatitudeRads();
                m_check_error();
                return latitude;
            }
            set
            {
                m_gtPosition.SetLatitudeRads(value);
                m_check_error();
            }
        }
        public double LongitudeRads
        {
            get
            {
                double longitude;
                longitude = m_gtPosition.GetLongitudeRads();
                m_check_error();
                return longitude;
            }
            set
            {
                m_gtPosition.SetLongitudeRads(value);
                m_check_error();
            }
        }
        /// <summary>
        /// Northing of the grid coordinate. Whether it means anything depends on the Grid and Zone
        /// currently set on the native position.
        /// </summary>
        public double Northing
        {
            get
            {
                double northing;
                northing = m_gtPosition.GetNorthing();
                m_check_error();
                return northing;
            }
            set
            {
                m_gtPosition.SetNorthing(value);
                m_check_error();
            }
        }
        public double Easting
        {
            get
            {
                double easting;
                easting = m_gtPosition.GetEasting();
                m_check_error();
                return easting;
            }
            set
            {
                m_gtPosition.SetEasting(value);
                m_check_error();
            }
        }
        /// <summary>
        /// The zone is exchanged as a string and converted to and from gtString in each direction.
        /// </summary>
        public string Zone
        {
            get
            {
                gtString zone;
                zone = m_gtPosition.GetZoneStr();
                m_check_error();
                return zone.NETGetString();
            }
            set
            {
                gtString zone = new gtString(value);
                m_gtPosition.SetZoneStr(zone);
                m_check_error();
            }
        }
        /// <summary>
        /// The datum is stored natively as a short index and cast to and from the Datum enum. A
        /// short with no matching enum member still casts without any check.
        /// </summary>
        public Datum Datum
        {
            get
            {
                short datum_inx;
                datum_inx = m_gtPosition.GetDatum();
                m_check_error();
                return (Datum)datum_inx;
            }
            set
            {
                m_gtPosition.SetDatum((short)value);
                m_check_error();
            }
        }
        /// <summary>
        /// Works the same way as Datum: a short index cast to and from the Grid enum.
        /// </summary>
        public Grid Grid
        {
            get
            {
                short grid_inx;
                grid_inx = m_gtPosition.GetGrid();
                m_check_error();
                return (Grid)grid_inx;
            }
            set
            {
                m_gtPosition.SetGrid((short)value);
                m_check_error();
            }
        }
        /// <summary>
        /// Converts between degrees and the native radians. For example, setting 45 stores 45 / 180
        /// * π ≈ 0.785398, and reading it back returns 45.
        /// </summary>
        public double Latitude
        {
            get
            {
                double latitude;
                latitude = m_gtPosition.GetLatitudeRads() * 180.0 / Math.PI;
                m_check_error();
                return latitude;
            }
            set
            {
                m_gtPosition.SetLatitudeRads(value / 180.0 * Math.PI);
                m_check_error();
            }
        }
        public double Longitude
        {
            get
            {
                double longitude;
                longitude = m_gtPosition.GetLongitudeRads() * 180.0 / Math.PI;
                m_check_error();
                return longitude;
            }
            set
            {
                m_gtPosition.SetLongitudeRads(value / 180.0 * Math.PI);
                m_check_error();
            }
        }
        /// <summary>
        /// Returns null instead of an empty wrapper when the native Copy gives null. The result
        /// owns its own gtPosition.
        /// </summary>
        public Position Copy()
        {
            gtPosition copy;
            copy = m_gtPosition.Copy();
            m_check_error();
            Position result;
            if (copy != null)
            {
                result = new Position(copy);
            }
            else
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// A null Position2 is passed on as a null gtPosition. The enum is cast to int, so this
        /// overload does the same thing as the int overload below.
        /// </summary>
        public double Distance(Position Position2, DistanceMethod Method)
        {
            gtPosition other;
            if (Position2 != null)
            {
                other = Position2.m_gtPosition;
            }
            else
            {
                other = null;
            }
            double distance;
            distance = m_gtPosition.Distance(other, (int)Method);
            m_check_error();
            return distance;
        }
        public double Distance(Position Position2, int Method)
        {
            gtPosition other;
            if (Position2 != null)
            {
                other = Position2.m_gtPosition;
            }
            else
            {
                other = null;
            }
            double distance;
            distance = m_gtPosition.Distance(other, Method);
            m_check_error();
            return distance;
        }
        /// <summary>
        /// Bearing in degrees from this position to Position2, computed by BearingDeg. Method is
        /// passed through unchanged.
        /// </summary>
        public double Bearing(Position Position2, int Method)
        {
            gtPosition other;
            if (Position2 != null)
            {
                other = Position2.m_gtPosition;
            }
            else
            {
                other = null;
            }
            double bearing;
            bearing = m_gtPosition.BearingDeg(other, Method);
            m_check_error();
            return bearing;
        }
        public double Bearing(Position Position2, DistanceMethod Method)
        {
            gtPosition other;
            if (Position2 != null)
            {
                other = Position2.m_gtPosition;
            }
            else
            {
                other = null;
            }
            double bearing;
            bearing = m_gtPosition.BearingDeg(other, (int)Method);
            m_check_error();
            return bearing;
        }
        /// <summary>
        /// Moves this position in place by Distance along Bearing. Bearing goes to MoveDeg, so it
        /// is taken in degrees.
        /// </summary>
        public void Move(double Distance, double Bearing, DistanceMethod Method)
        {
            m_gtPosition.MoveDeg(Distance, Bearing, (int)Method);
            m_check_error();
        }
        public void Move(double Distance, double Bearing, int Method)
        {
            m_gtPosition.MoveDeg(Distance, Bearing, Method);
            m_check_error();
        }
        /// <summary>
        /// Unlike the other members, this getter does not call m_check_error. The extra braces only
        /// form a scope.
        /// </summary>
        public int ModifiedCount
        {
            get
            {
                int count;
                {
                    count = m_gtPosition.GetModifiedCount();
                }
                return count;
            }
        }
        /// <summary>
        /// The MarshalAs attribute only affects interop, where the bool is marshaled as one byte.
        /// Managed callers see an ordinary bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSameGrid(Position Position2)
        {
            gtPosition other;
            if (Position2 != null)
            {
                other = Position2.m_gtPosition;
            }
            else
            {
                other = null;
            }
            bool same_grid;
            same_grid = m_gtPosition.IsSameGrid(other);
            m_check_error();
            return same_grid;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSameDatum(Position Position2)
        {
            gtPosition other;
            if (Position2 != null)
            {
                other = Position2.m_gtPosition;
            }
            else
            {
                other = null;
            }
            bool same_datum;
            same_datum = m_gtPosition.IsSameDatum(other);
            m_check_error();
            return same_datum;
        }
        /// <summary>
        /// Works on this position's native object. Position2 is only passed in as the reference to
        /// match.
        /// </summary>
        public void MakeSameGrid(Position Position2)
        {
            gtPosition other;
            if (Position2 != null)
            {
                other = Position2.m_gtPosition;
            }
            else
            {
                other = null;
            }
            m_gtPosition.MakeSameGrid(other);
            m_check_error();
        }
        public void MakeSameDatum(Position Position2)
        {
            gtPosition other;
            if (Position2 != null)
            {
                other = Position2.m_gtPosition;
            }
            else
            {
                other = null;
            }
            m_gtPosition.MakeSameDatum(other);
            m_check_error();
        }
        /// <summary>
        /// Write-only. A null value is passed on as a null gtCustomDatum, and any other value is
        /// unwrapped with GetGtCustomDatum.
        /// </summary>
        public CustomDatum CustomDatum
        {
            set
            {
                gtCustomDatum custom_datum;
                if (value != null)
                {
                    custom_datum = value.GetGtCustomDatum();
                }
                else
                {
                    custom_datum = null;
                }
                m_gtPosition.SetCustomDatum(custom_datum);
                m_check_error();
            }
        }
        /// <summary>
        /// Works the same way as CustomDatum: null is passed on, and anything else is unwrapped
        /// with GetGtCustomGrid.
        /// </summary>
        public CustomGrid CustomGrid
        {
            set
            {
                gtCustomGrid custom_grid;
                if (value != null)
                {
                    custom_grid = value.GetGtCustomGrid();
                }
                else
                {
                    custom_grid = null;
                }
                m_gtPosition.SetCustomGrid(custom_grid);
                m_check_error();
            }
        }
        /// <summary>
        /// Returns the shared native instance, not a copy, so changes made through it are visible
        /// in this Position.
        /// </summary>
        internal gtPosition GetGtPosition()
        {
            return m_gtPosition;
        }
    }

    public partial class GpsFix
    {
        private gtGpsFix m_pGpsFix;
        /// <summary>
        /// Builds a new wrapper on every read around the gtPosition returned by GetPosition. Two
        /// reads can therefore give distinct Position objects.
        /// </summary>
        public Position Position
        {
            get
            {
                gtPosition position;
                position = m_pGpsFix.GetPosition();
                m_check_error();
                return new Position(position);
            }
        }
        /// <summary>
        /// When the fix has no native UTC value, this returns default(DateTime) instead of
        /// throwing.
        /// </summary>
        public DateTime UTC
        {
            get
            {
                DateTime result;
                gtDateTime utc;
                utc = m_pGpsFix.GetUTC();
                m_check_error();
                if (utc != null)
                {
                    result = utc.GetDateTimeNET();
                }
                else
                {
                    result = new DateTime();
                }
                return result;
            }
        }
        /// <summary>
        /// The fix type is returned as the native int, with no mapping to an enum.
        /// </summary>
        public int FixType
        {
            get
            {
                int r;
                r = m_pGpsFix.GetFixType();
                m_check_error();
                return r;
            }
        }
        internal GpsFix(gtGpsFix gps_fix)
        {
            m_pGpsFix = gps_fix;
        }
    }

    internal partial class gtLicense : gtObject
    {
        private static gtLicense m_unload_stopper;
        private static bool m_license_key_valid;
        public gtLicense()
        {
        }
        /// <summary>
        /// Maps an alphanumeric ASCII character to an index from 0 to 61 ('0'–'9' become 0–9,
        /// 'A'–'Z' become 10–35, 'a'–'z' become 36–61), and any other character to 0. It then adds
        /// chiffer modulo 62 and maps the index back. Example: '9' with chiffer 1 gives t = 9, then
        /// 10, which becomes 'A'.
        /// </summary>
        private sbyte m_de_char(sbyte encoded, sbyte chiffer)
        {
            sbyte t;
            sbyte v = default;
            sbyte result = default;
            if (encoded >= 48 && encoded <= 57)
            {
                t = (sbyte)(encoded - 48);
            }
            else if (encoded >= 65 && encoded <= 90)
            {
                t = (sbyte)(encoded - 55);
            }
            else if (encoded >= 97 && encoded <= 122)
            {
                t = (sbyte)(encoded - 61);
            }
            else
            {
                t = 0;
            }
            // If t + chiffer is negative, % keeps the sign, none of the ranges below match, and
            // the result stays 0.
            t = (sbyte)((t + chiffer) % 62);
            if (t >= 0 && t <= 9)
            {
                v = (sbyte)(t + 48);
            }
            else if (t >= 10 && t <= 35)
            {
                v = (sbyte)(t + 55);
            }
            else if (t >= 36 && t <= 61)
            {
                v = (sbyte)(t + 61);
            }
            result = v;
            return result;
        }
        /// <summary>
        /// The reverse of m_de_char for the same chiffer: it subtracts instead of adding. The +62
        /// keeps the remainder non-negative when chiffer lies between 0 and 62. Example: 'A' with
        /// chiffer 1 gives t = 10, then 9, which becomes '9'.
        /// </summary>
        private sbyte m_en_char(sbyte plain, sbyte chiffer)
        {
            sbyte t;
            sbyte v = default;
            sbyte result = default;
            if (plain >= 48 && plain <= 57)
            {
                t = (sbyte)(plain - 48);
            }
            else if (plain >= 65 && plain <= 90)
            {
                t = (sbyte)(plain - 55);
            }
            else if (plain >= 97 && plain <= 122)
            {
                t = (sbyte)(plain - 61);
            }
            else
            {
                t = 0;
            }
            t = (sbyte)((t - chiffer + 62) % 62);
            if (t >= 0 && t <= 9)
            {
                v = (sbyte)(t + 48);
            }
            else if (t >= 10 && t <= 35)
            {
                v = (sbyte)(t + 55);
            }
            else if (t >= 36 && t <= 61)
            {
                v = (sbyte)(t + 61);
            }
            result = v;
            return result;
        }
        /// <summary>
        /// Reads ASCII decimal digits from arr at start. A len of 4 gives a four-digit value and a
        /// len of 2 gives a two-digit value; any other len returns 0. Example: the bytes "1234"
        /// give 1*1000 + 2*100 + 3*10 + 4 = 1234, and "07" gives 7. Nothing checks that the bytes
        /// are really digits.
        /// </summary>
        private short m_array_to_short(sbyte[] arr, short start, short len)
        {
            short v = 0;
            short result;
            if (len == 4)
            {
                v = (short)(arr[start + 3] + (short)((short)((arr[start + 1] - 48) * 100 + (short)((arr[start] - 48) * 1000)) +
                    (arr[start + 2] - 48) * 10) - 48);
            }
            else if (len == 2)
            {
                v = (short)((short)((arr[start] - 48) * 10) + arr[start + 1] - 48);
            }
            result = v;
            return result;
        }
        /// <summary>
        /// SuppressFinalize runs first, so the garbage collector will not finalize this object
        /// again after OnFinalize has run here.
        /// </summary>
        public void DestroyLicense()
        {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }

    public partial class License
    {
        private gtLicense m_pLicense;
        public License()
        {
            m_pLicense = new gtLicense();
        }
        /// <summary>
        /// A null Key or Email is passed on as a null gtString. The email is handed to
        /// gtNmeaSerial.GateLicense first and the key second.
        /// </summary>
        public void GateLicense(string Email, string Key)
        {
            gtString a;
            if (Key != null)
            {
                a = new gtString(Key);
            }
            else
            {
                a = null;
            }
            gtString b;
            if (Email != null)
            {
                b = new gtString(Email);
            }
            else
            {
                b = null;
            }
            gtNmeaSerial.GateLicense(b, a);
        }
    }

    internal partial class gtNmeaParser : gtObject
    {
        /// <summary>
        /// A ring buffer of 512 bytes. Every index below counts bytes continuously and is reduced
        /// with % 512 only when a slot is read or written.
        /// </summary>
        private sbyte[] m_buf;
        /// <summary>
        /// One past the last byte written. The Write methods only ever increase it, letting it wrap
        /// at the ushort limit.
        /// </summary>
        private ushort m_buf_end;
        /// <summary>
        /// One past the LF of the last accepted sentence.
        /// </summary>
        private ushort m_sentence_end;
        /// <summary>
        /// Where Parse resumes scanning. It stays on a '$' while a sentence is still incomplete.
        /// </summary>
        private ushort m_buf_start;
        /// <summary>
        /// Start of the last accepted sentence, pointing at its '$'.
        /// </summary>
        private ushort m_sentence_start;
        /// <summary>
        /// Starts as true, so a sentence without "*hh" is rejected unless
        /// SetChecksumMandatory(false) has been called.
        /// </summary>
        private bool m_checksum_mandatory;
        public gtNmeaParser()
        {
            bool constructed = false;
            try
            {
                m_checksum_mandatory = true;
                m_buf = new sbyte[512];
                m_buf_end = 0;
                m_buf_start = 0;
                m_sentence_end = 0;
                m_sentence_start = 0;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Making every index equal empties the buffer. The bytes are left in place but can no
        /// longer be reached.
        /// </summary>
        public void Reset()
        {
            m_buf_end = 0;
            m_buf_start = 0;
            m_sentence_end = 0;
            m_sentence_start = 0;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Parse()
        {
            m_clear_err();
            ushort inx, buf_end;
            int buf_endMod;
            buf_end = m_buf_end;
            // Indexes are ushort and wrap at 65536, a multiple of 512, so "index % 512" stays
            // consistent across the wrap. buf_endMod is the ring slot the next write will fill,
            // i.e. the end of the data.
            buf_endMod = buf_end % 512;
            while (true)
            {
                int buf_startMod;
                sbyte prevChar;
                ushort buf_start;
                buf_start = m_buf_start;
                buf_startMod = buf_start % 512;
                // Start has caught up with end, so no unread bytes are left.
                if (buf_startMod == buf_endMod)
                {
                    return false;
                }
                // 36 is '$'. Bytes before the start of a sentence are thrown away one at a time.
                if (m_buf[buf_startMod] != 36)
                {
                    m_buf_start = (ushort)(buf_start + 1);
                    continue;
                }
                inx = m_buf_start;
                prevChar = 0;
                while (true)
                {
                    int inxMod;
                    sbyte ch;
                    inxMod = inx % 512;
                    // The data stopped before CR LF arrived. m_buf_start is left on the latest
                    // '$', so the next Parse call after more Write calls scans this sentence
                    // again.
                    if (inxMod == buf_endMod)
                    {
                        return false;
                    }
                    ch = m_buf[inxMod];
                    // 13 and 10 are CR and LF. When the loop breaks, inx points at the LF.
                    if (prevChar == 13 && ch == 10)
                    {
                        break;
                    }
                    // A second '$' before the terminator restarts the sentence there, so a
                    // corrupted fragment is dropped instead of merged with the next sentence.
                    if (ch == 36)
                    {
                        m_buf_start = inx;
                    }
                    inx = (ushort)(inx + 1);
                    prevChar = ch;
                }
                // The cast to short is undone inside m_check_checksum by (ushort)(inx + 1), so the
                // % 512 slot is unchanged. Example: 40000 becomes -25536 as a short, and adding 1
                // and casting back gives 40001.
                if (m_check_checksum((short)m_buf_start))
                {
                    m_sentence_start = m_buf_start;
                    // Step past the LF, so the end is exclusive and the next scan starts right
                    // after this sentence.
                    inx += 1;
                    m_sentence_end = inx;
                    m_buf_start = inx;
                    return true;
                }
                // A sentence that fails the checksum is skipped in full, and scanning resumes
                // after its LF.
                m_buf_start = (ushort)(inx + 1);
            }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Write(gtString str)
        {
            m_clear_err();
            short inx;
            sbyte ch;
            short len;
            bool result = false;
            len = str.Len();
            inx = 0;
            if (0 < len)
            {
                do
                {
                    ch = str.GetChar(inx);
                    m_buf[m_buf_end % 512] = ch;
                    m_buf_end = (ushort)(m_buf_end + 1);
                    // Any LF means a sentence may now be complete, so callers can use true as a
                    // cue to call Parse.
                    if (ch == 10)
                    {
                        result = true;
                    }
                    inx = (short)(inx + 1);
                }
                while (inx < len);
            }
            return result;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Write(sbyte* buf, int len)
        {
            m_clear_err();
            short inx;
            sbyte ch;
            bool result = false;
            inx = 0;
            if (0 < len)
            {
                do
                {
                    ch = buf[inx];
                    m_buf[m_buf_end % 512] = ch;
                    m_buf_end = (ushort)(m_buf_end + 1);
                    if (ch == 10)
                    {
                        result = true;
                    }
                    inx = (short)(inx + 1);
                }
                while (inx < len);
            }
            return result;
        }
        public void SetChecksumMandatory([MarshalAs(UnmanagedType.U1)] bool v)
        {
            m_checksum_mandatory = v;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        private bool m_check_checksum(short inx)
        {
            ushort slot, pos;
            sbyte ch, high, low;
            sbyte[] buf;
            sbyte checksum = 0;
            // inx is the '$', and the checksum does not include it.
            pos = (ushort)(inx + 1);
            buf = m_buf;
            slot = (ushort)((pos) % 512);
            ch = buf[slot];
            pos = (ushort)(pos + 1);
            if (ch != 42)
            {
                do
                {
                    // Reaching CR before any '*' means the sentence has no checksum. It is
                    // accepted only when checksums are not mandatory.
                    if (ch == 13)
                    {
                        return !m_checksum_mandatory;
                    }
                    checksum = (sbyte)((ch ^ checksum));
                    slot = (ushort)((pos) % 512);
                    ch = buf[slot];
                    pos = (ushort)(pos + 1);
                }
                while (ch != 42);
            }
            // Digits map to 0–9, and every other character is reduced by 55 so that 'A'–'F' map to
            // 10–15.
            slot = (ushort)((pos) % 512);
            ch = buf[slot];
            if (ch >= 48 && ch <= 57)
            {
                high = (sbyte)((ch - 48));
            }
            else
            {
                high = (sbyte)((ch - 55));
            }
            slot = (ushort)((pos + 1) % 512);
            ch = buf[slot];
            if (ch >= 48 && ch <= 57)
            {
                low = (sbyte)((ch - 48));
            }
            else
            {
                low = (sbyte)((ch - 55));
            }
            // Both sides are compared as sbyte, so a checksum with its high bit set still matches.
            // Example: "A5" gives 5 + 16 * 10 = 165, which is -91 as an sbyte, the same bit
            // pattern as an XOR result of 0xA5.
            return (sbyte)(low + 16 * high) == checksum;
        }
        /// <summary>
        /// Returns the length of the last accepted sentence without its CR LF. When the sentence
        /// wraps past slot 511, 512 is added back, which gives +510 after the 2 is taken off.
        /// Example: start slot 500 and end slot 10 give 10 - 500 + 510 = 20, which is 22 bytes
        /// minus CR LF.
        /// </summary>
        private short m_sentence_len()
        {
            short sentence_startMod = (short)(m_sentence_start % 512);
            short sentence_endMod = (short)(m_sentence_end % 512);
            if (sentence_endMod > sentence_startMod)
            {
                return (short)(sentence_endMod - sentence_startMod - 2);
            }
            return (short)(sentence_endMod - sentence_startMod + 510);
        }
        public void DestroyParser()
        {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }

    /// <summary>
    /// Wraps a ManualResetEvent that starts unsignaled, plus two int tags for a source handle and a
    /// type. The tags are only stored and returned here.
    /// </summary>
    internal class gtEvent : gtObject
    {
        private bool m_state;
        private ManualResetEvent m_event;
        private int m_source;
        private int m_type;
        /// <summary>
        /// If the event cannot be created, Destroy runs in the finally block before the exception
        /// propagates.
        /// </summary>
        public gtEvent(int source_handle, int type)
        {
            bool constructed = false;
            try
            {
                m_source = 0;
                m_type = 0;
                m_event = new ManualResetEvent(false);
                m_source = source_handle;
                m_type = type;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public gtEvent()
        {
            bool constructed = false;
            try
            {
                m_source = 0;
                m_type = 0;
                m_event = new ManualResetEvent(false);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// The event is manual-reset, so it stays signaled and releases every waiter until Reset is
        /// called.
        /// </summary>
        public void Set()
        {
            m_event.Set();
        }
        public void Reset()
        {
            m_event.Reset();
        }
        public void Wait()
        {
            m_event.WaitOne();
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitTimeout(int timeout)
        {
            // Returns true if the event is signaled within timeout milliseconds. With
            // Timeout.Infinite (-1) it waits without limit, like Wait.
            return m_event.WaitOne(timeout, false);
        }
        public void SetSourceHandle(int handle)
        {
            m_source = handle;
        }
        public int GetSourceHandle()
        {
            return m_source;
        }
        public void SetType(int type)
        {
            m_type = type;
        }
        public int GetType()
        {
            return m_type;
        }
        /// <summary>
        /// Exposes the operating-system handle of the wrapped event. Ownership of the handle stays
        /// with the ManualResetEvent.
        /// </summary>
        public IntPtr GetNativeHandle()
        {
            return m_event.Handle;
        }
        public ManualResetEvent GetNETObject()
        {
            return m_event;
        }
        private void m_init()
        {
            m_source = 0;
            m_type = 0;
            m_event = new ManualResetEvent(false);
        }
        public void DestroyEvent()
        {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }

    /// <summary>
    /// Holds a byte block allocated with Module1.@new, together with its length.
    /// </summary>
    internal class gtDataObject : gtObject
    {
        private unsafe void* m_data;
        private int m_len;
        /// <summary>
        /// Copies str byte by byte with GetChar. A null str gives a length of 0, and the copy loop
        /// is skipped.
        /// </summary>
        public unsafe gtDataObject(gtString str)
        {
            bool constructed = false;
            try
            {
                m_data = ((void*)0);
                m_len = 0;
                int inx, len;
                sbyte* buf;
                if (str != null)
                {
                    len = str.Len();
                }
                else
                {
                    len = 0;
                }
                m_len = len;
                buf = (sbyte*)Module1.@new((uint)len);
                m_data = ((void*)(buf));
                inx = 0;
                if (0 < m_len)
                {
                    do
                    {
                        *(buf + inx) = (sbyte)(str.GetChar(inx));
                        inx = inx + 1;
                    }
                    while (!(inx >= m_len));
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Allocates len bytes and stores the length. This constructor writes no content into the
        /// block.
        /// </summary>
        public unsafe gtDataObject(int len)
        {
            bool constructed = false;
            try
            {
                m_data = ((void*)0);
                m_len = 0;
                sbyte* buf = (sbyte*)Module1.@new((uint)len);
                m_data = ((void*)(buf));
                m_len = len;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Makes its own copy of len bytes from data, so the caller may release data afterwards.
        /// </summary>
        public unsafe gtDataObject(void* data, int len)
        {
            bool constructed = false;
            try
            {
                m_data = ((void*)0);
                m_len = 0;
                sbyte* dst;
                sbyte* src;
                int i;
                sbyte* buf = (sbyte*)Module1.@new((uint)len);
                m_data = ((void*)(buf));
                m_len = len;
                i = 0;
                if (0 < len)
                {
                    dst = buf;
                    src = (sbyte*)data;
                    do
                    {
                        *dst = *src;
                        i = i + 1;
                        dst = dst + 1;
                        src = src + 1;
                    }
                    while (!(i >= m_len));
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Returns the internal pointer, which stays valid only while this object keeps the block.
        /// </summary>
        public unsafe void* GetData()
        {
            return m_data;
        }
        public int GetLen()
        {
            return m_len;
        }
        private unsafe void m_init()
        {
            m_data = ((void*)0);
            m_len = 0;
        }
        public void DestroyDataObject()
        {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }

    /// <summary>
    /// Runs m_callback.Callback(this, m_param) on a background thread. It holds a reference on
    /// m_param until Close.
    /// </summary>
    internal class gtThread : gtObject
    {
        private Thread m_native_thread;
        private gtObject m_callback;
        private gtObject m_param;
        private bool m_running;
        public gtThread()
        {
            bool constructed;
            constructed = false;
            try
            {
                m_callback = null;
                m_param = null;
                m_running = false;
                m_native_thread = null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Does nothing while a thread is already open, so callers must call Close before starting
        /// again.
        /// </summary>
        public void Open(gtObject callback, gtObject param)
        {
            Thread thread;
            gtObject old_param;
            if (m_native_thread == null)
            {
                m_running = true;
                m_callback = callback;
                if (param != null)
                {
                    param.AddReference();
                }
                old_param = m_param;
                if (old_param != null)
                {
                    if (old_param.ReleaseObject() == 0)
                    {
                        old_param = m_param;
                        if (old_param != null)
                        {
                            old_param.Destroy();
                        }
                    }
                }
                m_param = null;
                m_param = param;
                m_native_thread = thread = new Thread(new ThreadStart(m_thread_stub));
                // A worker never keeps the host process alive, e.g. when a parser is not disposed.
                thread.IsBackground = true;
                thread.Start();
            }
        }
        public void Open(gtObject callback)
        {
            Open(callback, null);
        }
        /// <summary>
        /// Join blocks until the callback returns, so the callback has to finish by itself for
        /// Close to come back. Only then is the param reference released and the state cleared.
        /// </summary>
        public override void Close()
        {
            gtObject old_param;
            Thread thread;
            thread = m_native_thread;
            if (thread != null)
            {
                thread.Join();
                m_native_thread = null;
            }
            old_param = m_param;
            if (old_param != null)
            {
                if (old_param.ReleaseObject() == 0)
                {
                    old_param = m_param;
                    if (old_param != null)
                    {
                        old_param.Destroy();
                    }
                }
            }
            m_param = null;
            m_callback = null;
            m_running = false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsOpened()
        {
            return m_running;
        }
        private void m_thread_stub()
        {
            m_callback.Callback(this, m_param);
        }
        public void DestroyThread()
        {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }

    /// <summary>
    /// A queue built on gtLinkedList. Get and Peek both read the item returned by First.
    /// </summary>
    internal class gtFifoList : gtObject
    {
        private gtLinkedList m_linked_list;
        public gtFifoList()
        {
            bool constructed;
            constructed = false;
            try
            {
                m_linked_list = new gtLinkedList();
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public override void Close()
        {
            m_linked_list.Close();
        }
        public void Insert(gtObject item)
        {
            // The meaning of -1 and false belongs to gtLinkedList.Insert. This method only
            // forwards the item to it.
            m_linked_list.Insert(item, -1, false);
        }
        public gtObject Peek()
        {
            return m_linked_list.First();
        }
        /// <summary>
        /// Removes the item returned by First, using its handle. When First gives null, nothing is
        /// removed and null is returned.
        /// </summary>
        public gtObject Get()
        {
            gtObject item;
            item = m_linked_list.First();
            if (item != null)
            {
                m_linked_list.Remove(item.GetHandle());
            }
            return item;
        }
        public int Count()
        {
            return m_linked_list.Count();
        }
        public void DestroyFifoList()
        {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }

    /// <summary>
    /// A tagged value. m_type records which field is valid: 0 for none, 1 for string, 2 for int, 3
    /// for double, 4 for data and 5 for bool. Every setter clears the old value first.
    /// </summary>
    internal class gtVariant : gtObject
    {
        private int m_type;
        private gtString m_string;
        private double m_double;
        private int m_int;
        private gtDataObject m_data;
        private bool m_bool;
        /// <summary>
        /// Close runs on fields that are already zeroed, and then the bool tag and value are set.
        /// </summary>
        public gtVariant([MarshalAs(UnmanagedType.U1)] bool a)
        {
            bool constructed = false;
            try
            {
                m_string = null;
                m_data = null;
                m_double = 0.0;
                m_int = 0;
                m_bool = false;
                m_type = 0;
                Close();
                m_type = 5;
                m_bool = a;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Builds a new gtString from the raw characters through SetString.
        /// </summary>
        public unsafe gtVariant(sbyte* a)
        {
            bool constructed = false;
            try
            {
                m_string = null;
                m_data = null;
                m_double = 0.0;
                m_int = 0;
                m_bool = false;
                m_type = 0;
                SetString(a);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public gtVariant(gtDataObject a)
        {
            bool constructed = false;
            try
            {
                m_string = null;
                m_data = null;
                m_double = 0.0;
                m_int = 0;
                m_bool = false;
                m_type = 0;
                SetDataObject(a);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public gtVariant(double a)
        {
            bool constructed = false;
            try
            {
                m_string = null;
                m_data = null;
                m_double = 0.0;
                m_int = 0;
                m_bool = false;
                m_type = 0;
                Close();
                m_type = 3;
                m_double = a;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public gtVariant(int a)
        {
            bool constructed = false;
            try
            {
                m_string = null;
                m_data = null;
                m_double = 0.0;
                m_int = 0;
                m_bool = false;
                m_type = 0;
                Close();
                m_type = 2;
                m_int = a;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public gtVariant(gtString a)
        {
            bool constructed = false;
            try
            {
                m_string = null;
                m_data = null;
                m_double = 0.0;
                m_int = 0;
                m_bool = false;
                m_type = 0;
                SetString(a);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public gtVariant()
        {
            bool constructed = false;
            try
            {
                m_string = null;
                m_data = null;
                m_double = 0.0;
                m_int = 0;
                m_bool = false;
                m_type = 0;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        /// <summary>
        /// Releases the held string and data object, destroying each one whose reference count
        /// reaches zero, and resets the tag to 0. The constructors and setters call it so that no
        /// old value survives.
        /// </summary>
        public override void Close()
        {
            m_double = 0.0;
            m_int = 0;
            gtDataObject old_data;
            gtString old_string;
            old_string = m_string;
            if (old_string != null)
            {
                if (old_string.ReleaseObject() == 0)
                {
                    old_string = m_string;
                    if (old_string != null)
                    {
                        old_string.Destroy();
                    }
                }
                m_string = null;
            }
            old_data = m_data;
            if (old_data != null)
            {
                if (old_data.ReleaseObject() == 0)
                {
                    old_data = m_data;
                    if (old_data != null)
                    {
                        old_data.DestroyDataObject();
                    }
                }
                m_data = null;
            }
            m_bool = false;
            m_type = 0;
        }
        public int GetType()
        {
            return m_type;
        }
        /// <summary>
        /// Adds a reference for the caller, who must release it. When no string is held, it returns
        /// null without counting anything.
        /// </summary>
        public gtString GetString()
        {
            if (m_string != null)
            {
                m_string.AddReference();
            }
            return m_string;
        }
        public int GetInt()
        {
            return m_int;
        }
        public double GetDouble()
        {
            return m_double;
        }
        /// <summary>
        /// Adds a reference for the caller in the same way as GetString.
        /// </summary>
        public gtDataObject GetDataObject()
        {
            if (m_data != null)
            {
                m_data.AddReference();
            }
            return m_data;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetBool()
        {
            return m_bool;
        }
        /// <summary>
        /// After Close, m_string is already null, so the variant ends up holding only the new
        /// gtString built from v.
        /// </summary>
        public unsafe void SetString(sbyte* v)
        {
            Close();
            m_type = 1;
            gtString old_string;
            old_string = m_string;
            if (old_string != null)
            {
                if (old_string.ReleaseObject() == 0)
                {
                    old_string = m_string;
                    if (old_string != null)
                    {
                        old_string.Destroy();
                    }
                }
                m_string = null;
            }
            m_string = new gtString(v);
        }
        /// <summary>
        /// Adds its own reference to v, so the caller keeps the reference it already had. A null v
        /// gives a string-typed variant with no string.
        /// </summary>
        public void SetString(gtString v)
        {
            Close();
            m_type = 1;
            if (v != null)
            {
                v.AddReference();
            }
            gtString old_string;
            old_string = m_string;
            if (old_string != null)
            {
                if (old_string.ReleaseObject() == 0)
                {
                    old_string = m_string;
                    if (old_string != null)
                    {
                        old_string.Destroy();
                    }
                }
                m_string = null;
            }
            m_string = v;
        }
        public void SetInt(int v)
        {
            Close();
            m_type = 2;
            m_int = v;
        }
        public void SetDouble(double v)
        {
            Close();
            m_type = 3;
            m_double = v;
        }
        /// <summary>
        /// Adds a reference to v the same way SetString does, and tags the variant as data.
        /// </summary>
        public void SetDataObject(gtDataObject v)
        {
            Close();
            m_type = 4;
            if (v != null)
            {
                v.AddReference();
            }
            gtDataObject old_data;
            old_data = m_data;
            if (old_data != null)
            {
                if (old_data.ReleaseObject() == 0)
                {
                    old_data = m_data;
                    if (old_data != null)
                    {
                        old_data.DestroyDataObject();
                    }
                }
                m_data = null;
            }
            m_data = v;
        }
        public void SetBool([MarshalAs(UnmanagedType.U1)] bool v)
        {
            Close();
            m_type = 5;
            m_bool = v;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsString()
        {
            // Checks the tag only. An int variant that holds 0 still answers false here and true
            // from IsInt.
            return m_type == 1;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsInt()
        {
            return m_type == 2;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsDouble()
        {
            return m_type == 3;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsData()
        {
            return m_type == 4;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsBool()
        {
            return m_type == 5;
        }
        private void m_init()
        {
            m_string = null;
            m_data = null;
            m_double = 0.0;
            m_int = 0;
            m_bool = false;
            m_type = 0;
        }
        /// <summary>
        /// SuppressFinalize runs before OnFinalize, as in the other Destroy methods, so the object
        /// is not finalized a second time.
        /// </summary>
        public void DestroyVariant()
        {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
