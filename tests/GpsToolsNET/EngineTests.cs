/*
 * Drives the GPS engine from raw NMEA text to the values its wrapper classes report. Text goes
 * through gtNmeaParser, which buffers it and hands back whole sentences. Single sentences built by
 * Sentence go straight into the decoders (gtGpsFix, gtSatellites, gtQuality, gtMovement) and are
 * then read through GpsFix, Satellites, Quality and Movement. Lines outside the fixed theory data
 * get their checksum from WithChecksum, so editing a body never leaves a stale checksum. The fix
 * test chains its objects, each taking the date or position of an earlier one, so they must be
 * built in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GpsShapeNET;
using GpsToolsNET;
using Xunit;

public class EngineTests
{
	// XOR of everything between '$' and '*', worked out here independently of the library.
	static string WithChecksum(string body) => NmeaSentenceTests.WithChecksum(body);

	static readonly string Gll = WithChecksum("$GPGLL,4916.45,N,12311.12,W,225444,A");

	// Feeds text to a parser and returns the text of every sentence it gives back.
	static List<string> Parse(gtNmeaParser p, string text)
	{
		// Write appends to the parser's buffer, so half a line left by one call is completed by
		// the next; each true from Parse is followed by ReadSentence to take that sentence, and
		// the loop ends when no complete accepted sentence remains.
		var found = new List<string>();
		p.Write(new gtString(text));
		while (p.Parse())
			found.Add(p.ReadSentence().GetSentence(false).TString());
		return found;
	}

	static gtNmeaSentence Sentence(string text)
	{
		var s = new gtNmeaSentence();
		s.SetSentence(new gtString(text));
		return s;
	}

	[Fact]
	public void Enabling_the_port_is_refused_with_the_licence_error_and_no_fix_comes()
	{
		using (var gps = new NmeaParser())
		{
			gps.NoEvents = true;
			gps.ComPort = 6;
			gps.BaudRate = 4800;
			var e = Assert.Throws<Exception>(() => gps.PortEnabled = true);
			Assert.Equal("No valid licence key.", e.Message);
			Assert.False(gps.PortEnabled);
			Assert.Null(gps.GetGpsFix(100, 0));
		}
	}

	[Theory]
	[InlineData("noise$GPGLL,4916.45,N,12311.12,W,225444,A*31\r\n", true, "$GPGLL,4916.45,N,12311.12,W,225444,A*31")]
	[InlineData("$GPGLL,4916.45,N,12311.12,W,225444,A*32\r\n", true, null)]
	[InlineData("$GPGLL,4916.45,N,12311.12,W,225444,A\r\n", true, null)]
	[InlineData("$GPGLL,4916.45,N,12311.12,W,225444,A\r\n", false, "$GPGLL,4916.45,N,12311.12,W,225444,A")]
	[InlineData("$GPGGA,123519,48$GPGLL,4916.45,N,12311.12,W,225444,A*31\r\n", true, "$GPGLL,4916.45,N,12311.12,W,225444,A*31")]
	public void Parser_takes_a_line_by_its_checksum_and_restarts_at_a_new_dollar(string text, bool mandatory, string taken)
	{
		var p = new gtNmeaParser();
		// Cases: leading noise is skipped up to the first '$'; a wrong checksum (32) or a missing
		// one is refused when checksums are mandatory, but a line without one is taken when they
		// are not; a GGA cut short by a new '$' is dropped and parsing restarts at that '$'.
		p.SetChecksumMandatory(mandatory);

		Assert.Equal(taken == null ? new string[0] : new[] { taken }, Parse(p, text));
	}

	[Fact]
	public void Parser_waits_for_the_line_end_and_reads_lines_across_the_ring_buffer_end()
	{
		var p = new gtNmeaParser();
		Assert.Empty(Parse(p, Gll.Substring(0, 20)));
		Assert.Equal(new[] { Gll }, Parse(p, Gll.Substring(20) + "\r\n"));

		// 20 lines of 45 bytes pass the 512-byte end of the buffer, one of them across it.
		for (int i = 0; i < 20; i++)
		{
			// Times 225410 to 225429 give each line a different body and so its own checksum.
			string line = WithChecksum("$GPGLL,4916.45,N,12311.12,W,2254" + (10 + i) + ",A");
			Assert.Equal(new[] { line }, Parse(p, line + "\r\n"));
		}
		string two = WithChecksum("$GPGLL,1,N,2,W,3,A");
		Assert.Equal(new[] { two, Gll }, Parse(p, two + "\r\n" + Gll + "\r\n"));
	}

	[Fact]
	public void Fix_takes_the_date_from_the_last_rmc_and_the_altitude_from_the_last_gga()
	{
		// Only RMC carries a date, 230394 read as 23 March 1994; the constructor's last two
		// arguments hand an earlier position and time on to GGA and GLL, which have no date of
		// their own.
		var rmc = new gtGpsFix(Sentence(WithChecksum("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W")), 1, null, null);
		var gga = new gtGpsFix(Sentence(WithChecksum("$GPGGA,123520,4807.038,N,01131.000,E,2,08,0.9,545.4,M,46.9,M,,")), 1, null, rmc.GetUTC());
		var gll = new gtGpsFix(Sentence(WithChecksum("$GPGLL,4807.038,N,01131.000,E,123521,A")), 1, gga.GetPositionNoCopy(), gga.GetUTC());
		var lost = new gtGpsFix(Sentence(WithChecksum("$GPRMC,123522,V,,,,,,,230394,,")), 1, null, null);

		Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19), new GpsFix(rmc).UTC);
		Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 20), new GpsFix(gga).UTC);
		Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 21), new GpsFix(gll).UTC);
		// GGA's quality field 2 gives type 2; the valid RMC and GLL give 1 and the void RMC
		// (status V) gives 0.
		Assert.Equal(new[] { 1, 2, 1, 0 }, new[] { rmc, gga, gll, lost }.Select(f => f.GetFixType()));
		Assert.Equal(545.4, new GpsFix(gll).Position.Altitude(0), 6);
		// 4807.038 N is 48 degrees plus 7.038 minutes, 48 + 7.038 / 60 = 48.1173; 01131.000 E is
		// 11 + 31 / 60 = 11.516666..., checked to five places.
		Assert.Equal(48.1173, new GpsFix(gll).Position.Latitude, 6);
		Assert.Equal(11.516666, new GpsFix(gll).Position.Longitude, 5);
	}

	[Fact]
	public void Satellites_are_complete_after_the_last_gsv_and_gsa_marks_the_ones_used()
	{
		var sats = new gtSatellites();
		Assert.False(sats.Build(Sentence(WithChecksum("$GPGSV,2,1,05,01,40,083,46,02,17,308,41,12,07,344,39,14,22,228,45"))));
		Assert.True(sats.Build(Sentence(WithChecksum("$GPGSV,2,2,05,15,05,010,30,,,,,,,,,,,,"))));
		// Satellite 20 is in neither GSV message, so the GSA adds it to the five in view, giving
		// six.
		sats.Build(Sentence(WithChecksum("$GPGSA,A,3,12,20,,,,,,,,,,,2.5,1.3,2.1")));

		var all = new Satellites(sats);
		Assert.Equal(6, all.Count);
		var twelve = Enumerable.Range(1, all.Count).Select(i => all.Item((short)i)).Single(s => s.ID == 12);
		Assert.Equal(new[] { 7, 344, 39 }, new[] { twelve.Elevation, twelve.Azimuth, twelve.SNR }.Select(v => (int)v));
		Assert.True(Enumerable.Range(1, all.Count).Select(i => all.Item((short)i)).Single(s => s.ID == 20).UsedForFix);
		// A satellite already known from GSV is marked too.
		Assert.True(twelve.UsedForFix);

		// A GSV out of turn drops what was collected.
		var other = new gtSatellites();
		other.Build(Sentence(WithChecksum("$GPGSV,3,1,05,01,40,083,46")));
		// Message 3 of 3 straight after 1 of 3 skips message 2, so the partial list is cleared and
		// the count is 0.
		Assert.False(other.Build(Sentence(WithChecksum("$GPGSV,3,3,05,15,05,010,30"))));
		Assert.Equal(0, other.GetCount());
	}

	[Fact]
	public void Quality_comes_from_gsa_and_movement_from_vtg()
	{
		var q = new Quality(new gtQuality(Sentence(WithChecksum("$GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1"))));
		Assert.Equal(new[] { 2.5, 1.3, 2.1 }, new[] { q.PDOP, q.HDOP, q.VDOP });

		var vtg = new gtMovement(Sentence(WithChecksum("$GPVTG,054.7,T,034.4,M,005.5,N,010.2,K")));
		Assert.True(vtg.GetValid());
		var m = new Movement(vtg);
		Assert.Equal(54.7, m.Heading, 6);
		// Speed(0) is the knots field 5.5; Speed(2) is checked to one decimal place only, where
		// 10.2 km/h and 5.5 × 1.852 = 10.186 agree.
		Assert.Equal(5.5, m.Speed(0), 6);
		Assert.Equal(10.2, m.Speed(2), 1);

		// Setting the sentence it already holds keeps it readable.
		var line = Sentence(WithChecksum("$GPVTG,054.7,T,034.4,M,005.5,N,010.2,K"));
		var held = new gtNmeaVTG(line);
		// ReleaseObject drops this reference, so the gtNmeaVTG's own hold is all that keeps the
		// sentence alive when the same object is set again.
		line.ReleaseObject();
		held.SetSentence(line);
		Assert.Equal(54.7, held.GetHeading(), 6);
	}

	[Fact]
	public void A_post_that_the_sync_control_refuses_releases_the_lock()
	{
		var sync = new gtFormSync();
		sync.SetSyncControl(new System.Windows.Forms.Control());
		Assert.ThrowsAny<InvalidOperationException>(() => sync.Post(sync, sync, null));
		// Run on a pool thread, taking and releasing the static lock would not finish within 5
		// seconds if Post had left it held, and Wait would return false.
		Assert.True(System.Threading.Tasks.Task.Run(() => { gtObject.StaticLock(); gtObject.StaticUnlock(); }).Wait(5000));
	}
}
