/*
 * Wraps the library's internal gt objects in public classes and turns the engine's callbacks into
 * .NET events. Satellite, Satellites, NmeaSentence, NmeaRMC and Quality each hold one inner
 * object. Every member except the constructors calls that object and then calls m_check_err or
 * m_check_error before returning. NmeaParser creates a gtEngine and gives it one callback per
 * event kind. When the engine calls back with a raw object, the matching Callback method wraps it
 * and invokes the subscribed handlers. Dispose sets m_shutting_down first, so callbacks that
 * arrive while the engine closes raise nothing, and then releases the engine.
 */
using System;
using System.Runtime.CompilerServices;

namespace GpsToolsNET
{
	public partial class Satellite
	{
		/// <summary>
		/// The ID is the inner satellite's handle, narrowed to short.
		/// </summary>
		public short ID
		{
			get
			{
				// The result is held in rv so that m_check_err runs after the inner call and
				// before the value leaves; every accessor in these wrappers keeps this read,
				// check, return order.
				var rv = ((short)m_pSatellite.GetHandle());
				m_check_err();
				return rv;
			}
		}

		public short SNR
		{
			get
			{
				short rv = m_pSatellite.GetSNR();
				m_check_err();
				return rv;
			}
		}

		public short Elevation
		{
			get
			{
				short rv = m_pSatellite.GetElevation();
				m_check_err();
				return rv;
			}
		}

		public short Azimuth
		{
			get
			{
				short rv = m_pSatellite.GetAzimuth();
				m_check_err();
				return rv;
			}
		}

		public bool UsedForFix
		{
			get
			{
				bool rv = m_pSatellite.GetUsedForFix();
				m_check_err();
				return rv;
			}
		}
		/// <summary>
		/// Inner satellite object, set once by the constructor and never replaced.
		/// </summary>
		private gtSatellite m_pSatellite;

		/// <summary>
		/// Internal, so only library code wraps an existing gtSatellite, for example
		/// Satellites.Item; the reference is stored as given.
		/// </summary>
		internal Satellite(gtSatellite p)
		{
			m_pSatellite = p;
		}
	}

	public partial class Satellites
	{
		/// <summary>
		/// Builds a fresh Satellite wrapper on each call, so two calls with the same Index give two
		/// distinct objects over whatever the inner Item returns.
		/// </summary>
		public Satellite Item(short Index)
		{
			var rv = new Satellite(m_pSatellites.Item(Index));
			m_check_err();
			return rv;
		}

		public short Count
		{
			get
			{
				short rv = m_pSatellites.GetCount();
				m_check_err();
				return rv;
			}
		}
		private gtSatellites m_pSatellites;

		internal Satellites(gtSatellites p)
		{
			m_pSatellites = p;
		}
	}

	public partial class NmeaSentence
	{
		/// <summary>
		/// Reads one field as a gtString and converts it with TString; when the inner sentence
		/// gives null for that Index, null is returned instead of a string.
		/// </summary>
		public string Fields(short Index)
		{
			var str = m_pNmeaSentence.GetField(Index);
			m_check_error();
			if (str != null)
			{
				return str.TString();
			}
			return null;
		}

		/// <summary>
		/// Wraps Value in a new gtString and passes Index widened to int.
		/// </summary>
		public void SetField(short Index, string Value)
		{
			gtString str = new gtString(Value);
			m_pNmeaSentence.SetField((int)Index, str);
			m_check_error();
		}

		public short FieldsCount
		{
			get
			{
				short r = m_pNmeaSentence.GetCount();
				m_check_error();
				return r;
			}
		}

		/// <summary>
		/// Command, Sentence and FullCommand all convert through gtString, and each getter returns
		/// null when the inner call gives no string.
		/// </summary>
		public string Command
		{
			set
			{
				gtString str = new gtString(value);
				m_pNmeaSentence.SetCmdStr(str);
				m_check_error();
			}
			get
			{
				var str = m_pNmeaSentence.GetCmdStr();
				m_check_error();
				if (str != null)
				{
					return str.TString();
				}
				return null;
			}
		}

		public string Sentence
		{
			set
			{
				gtString str = new gtString(value);
				m_pNmeaSentence.SetSentence(str);
				m_check_error();
			}
			get
			{
				var str = m_pNmeaSentence.GetSentence(false);
				m_check_error();
				if (str != null)
				{
					return str.TString();
				}
				return null;
			}
		}

		/// <summary>
		/// Writing FullCommand goes through SetCmdStr, the same call that Command's setter makes;
		/// only reading differs, using GetFullCmdStr.
		/// </summary>
		public string FullCommand
		{
			set
			{
				gtString str = new gtString(value);
				m_pNmeaSentence.SetCmdStr(str);
				m_check_error();
			}
			get
			{
				var str = m_pNmeaSentence.GetFullCmdStr();
				m_check_error();
				if (str != null)
				{
					return str.TString();
				}
				return null;
			}
		}
		/// <summary>
		/// Inner sentence: either the engine's object passed to the internal constructor or one
		/// created by the public constructor.
		/// </summary>
		private gtNmeaSentence m_pNmeaSentence;

		internal NmeaSentence(gtNmeaSentence p)
		{
			m_pNmeaSentence = p;
		}

		/// <summary>
		/// A standalone sentence owns a new gtNmeaSentence, so it can be built and filled through
		/// Sentence or SetField without a parser.
		/// </summary>
		public NmeaSentence()
		{
			m_pNmeaSentence = new gtNmeaSentence();
		}
	}

	public partial class NmeaRMC
	{
		/// <summary>
		/// frm is passed to the inner RMC unchanged, and the unit each value selects is decided
		/// there.
		/// </summary>
		public double GroundSpeed(short frm)
		{
			double r = m_pNmeaRMC.GetGroundSpeed(frm);
			m_check_err();
			return r;
		}

		public Position Position
		{
			get
			{
				var rv = new Position(m_pNmeaRMC.GetPosition());
				m_check_err();
				return rv;
			}
		}

		public bool Valid
		{
			get
			{
				bool rv = m_pNmeaRMC.GetValid();
				m_check_err();
				return rv;
			}
		}

		/// <summary>
		/// When the inner RMC has no UTC value, the getter returns new DateTime(0), which is
		/// DateTime.MinValue, instead of throwing; callers can test for that value.
		/// </summary>
		public DateTime UTC
		{

			get
			{
				var rv = m_pNmeaRMC.GetUTC();
				m_check_err();
				if (rv != null) return rv.GetDateTimeNET();
				return (new DateTime(0));
			}
		}

		public double Heading
		{
			get
			{
				double rv = m_pNmeaRMC.GetHeading();
				m_check_err();
				return rv;
			}
		}

		public double MagneticVariation
		{
			get
			{
				double rv = m_pNmeaRMC.GetMagneticVariation();
				m_check_err();
				return rv;
			}
		}
		private gtNmeaRMC m_pNmeaRMC;

		internal NmeaRMC(gtNmeaRMC p)
		{
			m_pNmeaRMC = p;
		}
	}

	public partial class Quality
	{
		public double HDOP
		{
			get
			{
				double rv = m_pQuality.GetHDOP();
				m_check_err();
				return rv;
			}
		}

		public double VDOP
		{
			get
			{
				double rv = m_pQuality.GetVDOP();
				m_check_err();
				return rv;
			}
		}

		public double PDOP
		{
			get
			{
				double rv = m_pQuality.GetPDOP();
				m_check_err();
				return rv;
			}
		}
		private gtQuality m_pQuality;


		internal Quality(gtQuality p)
		{
			m_pQuality = p;
		}
	}

	/// <summary>
	/// One delegate type per event; each takes the single wrapper object built in the matching
	/// Callback method.
	/// </summary>
	public delegate void Generic(NmeaSentence p0);
	public delegate void GGA(NmeaGGA p0);
	public delegate void GLL(NmeaGLL p0);
	public delegate void RMC(NmeaRMC p0);
	public delegate void OnGpsFix(GpsFix p0);
	public delegate void OnSatellites(Satellites p0);
	public delegate void OnMovement(Movement p0);
	public delegate void OnQuality(Quality p0);
	public delegate void OnComStatus(ComStatus p0);

	/// <summary>
	/// The members carry explicit numbers, so their int values stay fixed whatever the order;
	/// Algorithm has no 4 or 6.
	/// </summary>
	public enum Algorithm : int
	{
		GAUSS = 1,
		OBLIQUE_MERCATOR = 2,
		TRANSVERSE_MERCATOR = 3,
		LAMBERT_2SP = 5,
		LAMBERT_1SP = 7,
		STEREOGRAPHIC = 8,
	}

	public enum Datum : int
	{
		WGS_84 = 1,
		ETRS_89 = 2,
		OSGB_36 = 3,
		CH_1903_PLUS = 4,
		RT_90 = 5,
		IRELAND_65 = 6,
		FINLAND_HAYFORD = 7,
		LUREF = 8,
		WGS_72 = 9,
		AGD_84 = 10,
		GDA_94 = 11,
		MGI = 12,
		NZGD_49 = 13,
		NZGD_2000 = 14,
		NTF = 15,
		BD_72 = 16,
		ED_50 = 17,
		DHDN_RAUENBERG = 18,
		NAD_83 = 19,
		NAD_27_US_ALASKA = 20,
		NAD_27_US_EAST = 21,
		NAD_27_US_CONUS = 22,
		NAD_27_US_WEST = 23,
		AMERSFOORT = 24,
		ROME_40 = 25,
		NGO_48 = 26,
		ED_50_DENMARK = 27,
		CUSTOM_DATUM = 28,
	}

	public enum DistanceMethod : int
	{
		GREAT_CIRCLE_DISTANCE = 1,
		GREAT_CIRCLE_DISTANCE_RADIANS = 2,
		PYTHAGORAS = 3,
	}

	/// <summary>
	/// Grid is the only one of these enums with a zero member, NO_GRID.
	/// </summary>
	public enum Grid : int
	{
		NO_GRID = 0,
		UTM_NORTH = 1,
		UTM_SOUTH = 2,
		BRITISH_GRID = 3,
		IRISH_GRID = 4,
		IRISH_GRID_ITM = 5,
		SWEDISH_GRID = 6,
		SWISS_GRID = 7,
		SWISS_GRID_LV95 = 8,
		FINNISH_GRID_ZONE_1 = 9,
		FINNISH_GRID_ZONE_2 = 10,
		FINNISH_GRID_ZONE_3 = 11,
		FINNISH_GRID_ZONE_4 = 12,
		UTM_ETRS_89 = 13,
		LUXEMBOURG_GRID = 14,
		UTM_AMG_84 = 15,
		UTM_MGA_94 = 16,
		AUSTRIAN_GRID_M28 = 17,
		AUSTRIAN_GRID_M31 = 18,
		AUSTRIAN_GRID_M34 = 19,
		NZTM = 20,
		NZMG = 21,
		BELGIUM_GRID = 22,
		FRENCH_GRID_ZONE_1 = 23,
		FRENCH_GRID_ZONE_2 = 24,
		FRENCH_GRID_ZONE_3 = 25,
		FRENCH_GRID_ZONE_4 = 26,
		FRENCH_GRID_RGF_93 = 27,
		UTM_ED_50 = 28,
		DHDN = 29,
		SPCS_27 = 30,
		SPCS_83 = 31,
		UTM_NAD_27 = 32,
		UTM_NAD_83 = 33,
		DUTCH_GRID = 34,
		ITALIAN_GRID_ZONE_1 = 35,
		ITALIAN_GRID_ZONE_2 = 36,
		NORWEGIAN_GRID_ZONE_1 = 37,
		NORWEGIAN_GRID_ZONE_2 = 38,
		NORWEGIAN_GRID_ZONE_3 = 39,
		NORWEGIAN_GRID_ZONE_4 = 40,
		NORWEGIAN_GRID_ZONE_5 = 41,
		NORWEGIAN_GRID_ZONE_6 = 42,
		NORWEGIAN_GRID_ZONE_7 = 43,
		NORWEGIAN_GRID_ZONE_8 = 44,
		FRENCH_GRID_ZONE_2_ETENDU = 45,
		FRENCH_GRID_GRAND_CHAMP = 46,
		UTM_ED_50_DENMARK = 47,
		SYSTEM_34 = 48,
		SYSTEM_45 = 49,
		SWEDEN_LINKOPING = 50,
		SWEDISH_GRID_5gonV = 51,
		CUSTOM_GRID = 52,
	}

	public partial class NmeaParser : IDisposable
	{
		// Event delegate declarations
private Generic m_generic;

		/// <summary>
		/// Each event keeps its handlers in a private delegate field. Add and remove are marked
		/// Synchronized, which locks on this instance, so concurrent subscribe and unsubscribe
		/// calls don't overwrite each other. Delegate.Remove of a handler that isn't present leaves
		/// the list as it was. Removing the last handler sets the field back to null, which the
		/// callbacks read as no subscribers.
		/// </summary>
		public event Generic Generic
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_generic = (Generic)System.Delegate.Combine(m_generic, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_generic = (Generic)System.Delegate.Remove(m_generic, value);
			}
		}
private GGA m_gga;

		public event GGA GGA
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_gga = (GGA)System.Delegate.Combine(m_gga, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_gga = (GGA)System.Delegate.Remove(m_gga, value);
			}
		}
private GLL m_gll;

		public event GLL GLL
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_gll = (GLL)System.Delegate.Combine(m_gll, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_gll = (GLL)System.Delegate.Remove(m_gll, value);
			}
		}
private RMC m_rmc;

		public event RMC RMC
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_rmc = (RMC)System.Delegate.Combine(m_rmc, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_rmc = (RMC)System.Delegate.Remove(m_rmc, value);
			}
		}
private OnGpsFix m_on_gps_fix;

		public event OnGpsFix OnGpsFix
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_on_gps_fix = (OnGpsFix)System.Delegate.Combine(m_on_gps_fix, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_on_gps_fix = (OnGpsFix)System.Delegate.Remove(m_on_gps_fix, value);
			}
		}
private OnSatellites m_on_satellites;

		public event OnSatellites OnSatellites
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_on_satellites = (OnSatellites)System.Delegate.Combine(m_on_satellites, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_on_satellites = (OnSatellites)System.Delegate.Remove(m_on_satellites, value);
			}
		}
private OnMovement m_on_movement;

		public event OnMovement OnMovement
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_on_movement = (OnMovement)System.Delegate.Combine(m_on_movement, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_on_movement = (OnMovement)System.Delegate.Remove(m_on_movement, value);
			}
		}
private OnQuality m_on_quality;

		public event OnQuality OnQuality
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_on_quality = (OnQuality)System.Delegate.Combine(m_on_quality, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_on_quality = (OnQuality)System.Delegate.Remove(m_on_quality, value);
			}
		}
private OnComStatus m_on_com_status;

		public event OnComStatus OnComStatus
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				m_on_com_status = (OnComStatus)System.Delegate.Combine(m_on_com_status, value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				m_on_com_status = (OnComStatus)System.Delegate.Remove(m_on_com_status, value);
			}
		}
		/// <summary>
		/// Set by Dispose before the engine closes; every Callback method checks it and raises
		/// nothing once it is true.
		/// </summary>
		private bool m_shutting_down;
		/// <summary>
		/// Limits the engine close and release in Dispose to a single run.
		/// </summary>
		private bool m_disposed;
		/// <summary>
		/// The engine whose callbacks feed the Callback methods; null after Dispose.
		/// </summary>
		private gtEngine m_pEngine;

		/// <summary>
		/// All handler fields start null, and the engine is created before its callbacks are
		/// assigned; from the first assignment on, the engine can call into this object.
		/// </summary>
		unsafe public NmeaParser()
		{
			m_generic = null;
			m_gga = null;
			m_gll = null;
			m_rmc = null;
			m_on_gps_fix = null;
			m_on_satellites = null;
			m_on_movement = null;
			m_on_quality = null;
			m_on_com_status = null;
			m_shutting_down = false;
			m_pEngine = new gtEngine();
			// set callback functions;
			m_pEngine.CallbackGeneric = new fpGeneric(CallbackGeneric);
			m_pEngine.CallbackGGA = new fpGGA(CallbackGGA);
			m_pEngine.CallbackGLL = new fpGLL(CallbackGLL);
			m_pEngine.CallbackRMC = new fpRMC(CallbackRMC);
			m_pEngine.CallbackGpsFix = new fpGpsFix(CallbackGpsFix);
			m_pEngine.CallbackSatellites = new fpSatellites(CallbackSatellites);
			m_pEngine.CallbackMovement = new fpMovement(CallbackMovement);
			m_pEngine.CallbackQuality = new fpQuality(CallbackQuality);
			m_pEngine.CallbackComStatus = new fpComStatus(CallbackComStatus);
		}

		/// <summary>
		/// Write-only: the setting goes to the engine and there is no getter.
		/// </summary>
		public bool ChecksumMandatory
		{
			set
			{
				m_pEngine.SetChecksumMandatory(value);
				m_check_err();
			}
		}

		/// <summary>
		/// Both ints go to the engine unchanged.
		/// </summary>
		public void EventInterval(int Interval, int EventType)
		{
			m_pEngine.EventInterval(Interval, EventType);
			m_check_err();
		}

		/// <summary>
		/// This is the shape every callback shares. It skips all work when nobody has subscribed or
		/// shutdown has begun, then builds the wrapper. It then copies the field to a local and
		/// tests it again, so an unsubscribe on another thread between the test and the call
		/// doesn't leave a null delegate to invoke.
		/// </summary>
		unsafe internal void CallbackGeneric(void* dummy, gtNmeaSentence p1)
		{
			if (( ! (m_generic == null)) && (m_shutting_down == false))
			{
				NmeaSentence p = new NmeaSentence(p1);
				Generic _eventDelegate = m_generic;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		/// <summary>
		/// The GGA view is built from the raw sentence together with the datum that GetGpsDatum
		/// returns at the time of the callback.
		/// </summary>
		unsafe internal void CallbackGGA(void* dummy, gtNmeaSentence p1)
		{
			if (( ! (m_gga == null)) && (m_shutting_down == false))
			{
				GpsToolsNET.NmeaGGA p = new NmeaGGA(new gtNmeaGGA(p1, m_pEngine.GetGpsDatum()));
				GpsToolsNET.GGA _eventDelegate = m_gga;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		unsafe internal void CallbackGLL(void* dummy, gtNmeaSentence p1)
		{
			if (( ! (m_gll == null)) && (m_shutting_down == false))
			{
				NmeaGLL p = new NmeaGLL(new gtNmeaGLL(p1, m_pEngine.GetGpsDatum()));
				GpsToolsNET.GLL _eventDelegate = m_gll;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		/// <summary>
		/// Same shape as CallbackGGA, building an RMC view with the engine's current datum.
		/// </summary>
		unsafe internal void CallbackRMC(void* dummy, gtNmeaSentence p1)
		{
			if (( ! (m_rmc == null)) && (m_shutting_down == false))
			{
				NmeaRMC p = new NmeaRMC(new gtNmeaRMC(p1, m_pEngine.GetGpsDatum()));
				GpsToolsNET.RMC _eventDelegate = m_rmc;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		/// <summary>
		/// The fix, satellite, movement, quality and status callbacks wrap the engine's object
		/// directly, with no datum.
		/// </summary>
		unsafe internal void CallbackGpsFix(void* dummy, gtGpsFix p1)
		{
			if (( ! (m_on_gps_fix == null)) && (m_shutting_down == false))
			{
				GpsFix p = new GpsFix(p1);
				OnGpsFix _eventDelegate = m_on_gps_fix;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		unsafe internal void CallbackSatellites(void* dummy, gtSatellites p1)
		{
			if (( ! (m_on_satellites == null)) && (m_shutting_down == false))
			{
				Satellites p = new Satellites(p1);
				OnSatellites _eventDelegate = m_on_satellites;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		unsafe internal void CallbackMovement(void* dummy, gtMovement p1)
		{
			if (( ! (m_on_movement == null)) && (m_shutting_down == false))
			{
				Movement p = new Movement(p1);
				OnMovement _eventDelegate = m_on_movement;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		unsafe internal void CallbackQuality(void* dummy, gtQuality p1)
		{
			if (( ! (m_on_quality == null)) && (m_shutting_down == false))
			{
				Quality p = new Quality(p1);
				OnQuality _eventDelegate = m_on_quality;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		unsafe internal void CallbackComStatus(void* dummy, gtComStatus p1)
		{
			if (( ! (m_on_com_status == null)) && (m_shutting_down == false))
			{
				ComStatus p = new ComStatus(p1);
				OnComStatus _eventDelegate = m_on_com_status;
				if (_eventDelegate != null) _eventDelegate(p);
			}
		}

		/// <summary>
		/// m_shutting_down is set before anything else, even on a repeated call, so callbacks the
		/// engine makes while closing are dropped. Destroy runs only when ReleaseObject returns 0,
		/// and m_pEngine is cleared either way.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			m_shutting_down = true;
			if ( ! m_disposed)
			{
				m_pEngine.Close();
				gtEngine old_engine = m_pEngine;
				if (old_engine != null)
				{
					if (old_engine.ReleaseObject() == 0)
					{
						old_engine = m_pEngine;
						if (old_engine != null) old_engine.Destroy();
					}
					m_pEngine = null;
				}
			}
			m_disposed = true;
		}

		/// <summary>
		/// Public entry point; finalization is suppressed after the release.
		/// </summary>
		virtual public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// The raise_ methods let a subclass fire events directly; unlike the Callback methods,
		/// they don't check m_shutting_down and take a wrapper that is already built.
		/// </summary>
		protected void raise_Generic(NmeaSentence i1)
		{
			Generic _eventDelegate = m_generic;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
		protected void raise_GGA(NmeaGGA i1)
		{
			GGA _eventDelegate = m_gga;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
		protected void raise_GLL(NmeaGLL i1)
		{
			GLL _eventDelegate = m_gll;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
		protected void raise_RMC(NmeaRMC i1)
		{
			RMC _eventDelegate = m_rmc;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
		protected void raise_OnGpsFix(GpsFix i1)
		{
			OnGpsFix _eventDelegate = m_on_gps_fix;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
		protected void raise_OnSatellites(Satellites i1)
		{
			OnSatellites _eventDelegate = m_on_satellites;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
		protected void raise_OnMovement(Movement i1)
		{
			OnMovement _eventDelegate = m_on_movement;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
		protected void raise_OnQuality(Quality i1)
		{
			OnQuality _eventDelegate = m_on_quality;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
		protected void raise_OnComStatus(ComStatus i1)
		{
			OnComStatus _eventDelegate = m_on_com_status;
			if (_eventDelegate != null) _eventDelegate(i1);
		}
	}
}
