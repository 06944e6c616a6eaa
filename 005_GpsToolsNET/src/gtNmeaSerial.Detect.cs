using System;

namespace GpsToolsNET
{
	// Placeholder for gtNmeaSerial's autodetect until issue #5 fills it; the issue #5 helper
	// takes this file over.
	partial class gtNmeaSerial
	{
		private bool m_autodetect_serial() { throw new NotImplementedException("issue #5"); }
		private bool m_autodetect_gpsgate() { throw new NotImplementedException("issue #5"); }
	}
}
