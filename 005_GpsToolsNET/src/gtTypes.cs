namespace GpsToolsNET
{
	/// <summary>
	/// Sentence codes as gtNmeaSentence.GetCmd returns them; the talker is ignored. GPGSA carries
	/// the DOP values and the PRNs used for the fix.
	/// </summary>
	internal enum NmeaCmd : int
	{
		GPRMC = 1,
		GPGLL = 2,
		GPGGA = 3,
		GPGSV = 4,
		GPGSA = 5,
		GPVTG = 6,
	}

	/// <summary>
	/// GetCmd codes as int constants, for comparisons without a cast.
	/// </summary>
	internal static class gtNmeaCmd
	{
		public const int TYPE_VTG = (int)NmeaCmd.GPVTG;
	}

	/// <summary>
	/// Event types, as NmeaParser.EventInterval and the event fetch mode take them.
	/// </summary>
	public enum NmeaEvent : int
	{
		GPS_SENTENCE = 1,
		GPS_GPSFIX = 2,
		GPS_MOVEMENT = 3,
		GPS_SATELLITES = 4,
		GPS_QUALITY = 5,
		GPS_COM_STATUS = 6,
	}

	/// <summary>
	/// What the serial thread hands to the engine thread.
	/// </summary>
	internal enum gtDispatchMessageId : int
	{
		DISPATCH_NMEA_SENTENCE = 1,
		DISPATCH_COM_STATUS = 2,
	}

	/// <summary>
	/// Semi-major axis in metres and first eccentricity squared.
	/// </summary>
	internal struct gtEllipsoid
	{
		public double a;
		public double e2;
	}

	/// <summary>
	/// Helmert shift (metres), rotations (radians) and scale of a datum.
	/// </summary>
	internal struct gtDatum
	{
		public double dx, dy, dz;
		public double rx, ry, rz;
		public double ds;
	}

	/// <summary>
	/// ll_inx1 to ll_inx5 are standard parallel 1, standard parallel 2, origin latitude, origin
	/// longitude (radians) and the scale factor, as gtDatumCalc.m_from_custom_grid fills them.
	/// </summary>
	internal struct gtGrid
	{
		public short algorithm;
		public short datum_inx;
		public double falseEasting;
		public double falseNorthing;
		public double ll_inx1, ll_inx2, ll_inx3, ll_inx4, ll_inx5;
	}

	internal struct nz_complex
	{
		public double dx;
		public double dy;
	}
}
