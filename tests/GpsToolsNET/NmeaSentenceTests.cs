/*
 * Reads, edits and builds single NMEA sentences through the NmeaSentence wrapper and
 * gtNmeaSentence, and turns NMEA date and time fields into UTC DateTime values with gtDateTime.
 * WithChecksum computes expected checksums on its own and is shared with the engine tests, so
 * results are never compared with the library's own checksum code.
 */
using System;
using System.Linq;
using GpsToolsNET;
using Xunit;

public class NmeaSentenceTests
{
	const string Gga = "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47";

	// XOR of everything between '$' and '*', worked out here independently of the library.
	internal static string WithChecksum(string body)
	{
		// Skip(1) leaves out the '$'; for "$GP" the sum is 'G' ^ 'P' = 0x47 ^ 0x50 = 0x17, written
		// "*17" as two upper-case hex digits.
		int sum = body.Skip(1).Aggregate(0, (s, c) => s ^ c);
		return body + "*" + sum.ToString("X2");
	}

	[Fact]
	public void Gga_line_is_read_back_and_rebuilt_with_a_fresh_checksum_after_a_field_change()
	{
		NmeaSentence s = new NmeaSentence();
		s.Sentence = Gga;
		Assert.Equal("GGA", s.Command);
		Assert.Equal("GPGGA", s.FullCommand);
		// Field 0 is "$GPGGA"; the count covers fields 1 to 14, the last of them the empty one
		// just before the checksum.
		Assert.Equal(14, s.FieldsCount);
		Assert.Equal("$GPGGA", s.Fields(0));
		Assert.Equal("123519", s.Fields(1));
		Assert.Equal("545.4", s.Fields(9));
		Assert.Equal(Gga, s.Sentence);

		s.SetField(8, "1.5");
		string expected = WithChecksum("$GPGGA,123519,4807.038,N,01131.000,E,1,08,1.5,545.4,M,46.9,M,,");
		Assert.Equal(expected, s.Sentence);
		// Both changed digits XOR out of the old sum 0x47: ^ 0x01 gives 0x46, then ^ 0x0C gives
		// 0x4A.
		Assert.EndsWith("*4A", expected); // 0x47 ^ ('0' ^ '1') ^ ('9' ^ '5')
	}

	[Theory]
	[InlineData("$GPGLL,4916.45,N,12311.12,W,225444,A*31")]
	[InlineData("$GPGLL,4916.45,N,12311.12,W,225444,A\r\n")]
	[InlineData("$GPGLL,4916.45,N,12311.12,W,225444,A*31\r\n")]
	public void Checksum_and_line_end_are_cut_from_the_last_field(string line)
	{
		NmeaSentence s = new NmeaSentence();
		s.Sentence = line;
		// Checksum and CRLF are stripped whichever of them is present, so field 6 is just "A".
		Assert.Equal(6, s.FieldsCount);
		Assert.Equal("A", s.Fields(6));
	}

	[Fact]
	public void Empty_fields_read_as_empty_and_missing_fields_as_null()
	{
		NmeaSentence s = new NmeaSentence();
		s.Sentence = Gga;
		Assert.Equal("", s.Fields(13));
		Assert.Equal("", s.Fields(14));
		Assert.Null(s.Fields(15));

		// A field past the end raises the count; the gap in between is written empty.
		s.SetField(16, "X");
		Assert.Equal(16, s.FieldsCount);
		Assert.Null(s.Fields(15));
		Assert.Equal(WithChecksum(Gga.Substring(0, Gga.Length - 3) + ",,X"), s.Sentence);
	}

	[Fact]
	public void A_sentence_is_built_from_command_and_fields()
	{
		NmeaSentence s = new NmeaSentence();
		Assert.Null(s.Sentence);
		s.Command = "VTG";
		s.SetField(1, "054.7");
		s.SetField(2, "T");
		Assert.Equal(WithChecksum("$GPVTG,054.7,T"), s.Sentence);

		// The full command changes the talker; the command alone keeps it.
		s.FullCommand = "GNRMC";
		s.Command = "GLL";
		Assert.Equal(("GLL", "GNGLL"), (s.Command, s.FullCommand));
		Assert.Equal(WithChecksum("$GNGLL,054.7,T"), s.Sentence);

		// A number field keeps the NMEA decimal point whatever the machine's culture.
		var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
		// de-DE writes a decimal comma; the field must still read "1.5", with 1.46 rounded to the
		// one decimal asked for, and the finally restores the thread's culture for later tests.
		System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			var built = new GpsShapeNET.gtNmeaSentence();
			built.SetSentence(new gtString("$GPGGA,123519"));
			built.SetField(8, 1.46, 1);
			Assert.Equal("1.5", built.GetField(8).TString());
			Assert.Equal(1.5, built.GetField(8).ToDouble());
		}
		finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
	}

	[Theory]
	[InlineData("$GPRMC,", 1)]
	[InlineData("$GNGLL,", 2)]
	[InlineData("$GPGGA,", 3)]
	[InlineData("$GLGSV,", 4)]
	[InlineData("$GPGSA,", 5)]
	[InlineData("$IIVTG,", 6)]
	[InlineData("$PGRMZ,", 0)]
	[InlineData("$GP", 0)]
	public void Sentence_code_ignores_the_talker(string line, int cmd)
	{
		GpsShapeNET.gtNmeaSentence s = new GpsShapeNET.gtNmeaSentence();
		s.SetSentence(new gtString(line));
		// RMC, GLL, GGA, GSV, GSA and VTG map to 1 to 6 whatever the two-letter talker; a
		// proprietary sentence or a line cut before the command gives 0.
		Assert.Equal(cmd, s.GetCmd());
	}

	static DateTime Utc(string date, string time)
	{
		gtString t = time == null ? null : new gtString(time);
		// A null date selects the time-only constructor, and a null time is passed on as null.
		return (date == null ? new gtDateTime(t) : new gtDateTime(new gtString(date), t)).GetDateTimeNET();
	}

	[Theory]
	[InlineData(null, "123519", "0001-01-01T12:35:19.000")]
	[InlineData("230394", "123519.25", "1994-03-23T12:35:19.250")]
	[InlineData("010100", "000000", "2000-01-01T00:00:00.000")]
	[InlineData("311279", "235959.999", "2079-12-31T23:59:59.999")]
	[InlineData("311280", "", "1980-12-31T00:00:00.000")]
	[InlineData("310294", "126019", "0001-01-01T00:00:00.000")]
	[InlineData("", null, "0001-01-01T00:00:00.000")]
	public void Utc_is_parsed_from_nmea_date_and_time(string date, string time, string expected)
	{
		// Cases: no date leaves year 1; fractional seconds become milliseconds; years 00 to 79
		// read as 2000 to 2079 and 80 as 1980; an empty time is midnight; an out-of-range date or
		// time (31 February, minute 60) or an empty date gives DateTime.MinValue.
		DateTime t = Utc(date, time);
		Assert.Equal(expected, t.ToString("yyyy-MM-ddTHH:mm:ss.fff"));
		Assert.Equal(DateTimeKind.Utc, t.Kind);
	}

	[Fact]
	public void Time_only_takes_the_date_of_an_earlier_fix_and_differences_cross_midnight()
	{
		gtDateTime rmc = new gtDateTime(new gtString("311299"), new gtString("235958"));
		gtDateTime gga = new gtDateTime(new gtString("000001"));
		Assert.False(gga.HasDate());
		gga.SetDate(new gtDateTime(new gtString("010100"), new gtString("000000")));
		Assert.Equal(new DateTime(2000, 1, 1, 0, 0, 1), gga.GetDateTimeNET());
		// 2 seconds to midnight plus 1 after it is 3; DiffSeconds(a, b) is b minus a, so swapping
		// the arguments gives -3.
		Assert.Equal(3, gtDateTime.DiffSeconds(rmc, gga));
		Assert.Equal(-3, gtDateTime.DiffSeconds(gga, rmc));
	}
}
