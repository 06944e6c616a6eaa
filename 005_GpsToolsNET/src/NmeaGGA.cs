/*
 * Exposes a parsed GGA fix through read-only properties. Every property reads from the wrapped
 * object and checks its error number right after the read. If that number is nonzero it throws an
 * Exception with the error description, so a value is never returned alongside a pending error.
 */
using System;

namespace GpsToolsNET
{
public class NmeaGGA
{
internal NmeaGGA(gtNmeaGGA nmeagga)
{
	m_pNmeaGGA = nmeagga;
}

private gtNmeaGGA m_pNmeaGGA;

public Position Position {
	get {
		gtPosition pPosition = m_pNmeaGGA.GetPosition();
		m_check_err();
		// The inner getter returns what Copy produces from its stored position, not the stored
		// object itself.
		return new Position(pPosition);
	}
}

public unsafe bool Valid {
	get {
		gtNmeaGGA pNmeaGGA = m_pNmeaGGA;
		bool valid = pNmeaGGA.GetValid();
		if (pNmeaGGA.GetErrNum() != 0) {
			throw new System.Exception(new String(pNmeaGGA.GetErrDesc()));
		}
		return valid;
	}

}

public unsafe System.DateTime UTC {
	get {
		gtNmeaGGA pNmeaGGA = m_pNmeaGGA;
		gtDateTime pUTC = pNmeaGGA.GetUTC();
		if (pNmeaGGA.GetErrNum() != 0) {
			throw new System.Exception(new String(pNmeaGGA.GetErrDesc()));
		}
		System.DateTime dt;
		if (pUTC != null) {
			dt = pUTC.GetDateTimeNET();
		} else {
			// A missing UTC yields a DateTime of zero ticks (DateTime.MinValue) instead of null.
			dt = new System.DateTime(0);
		}
		return dt;
	}
}

public unsafe Int16 SatellitesInView {
	get {
		gtNmeaGGA pNmeaGGA = m_pNmeaGGA;
		Int16 satellites_in_view = pNmeaGGA.GetSatellitesInView();
		if (pNmeaGGA.GetErrNum() != 0) {
			throw new System.Exception(new String(pNmeaGGA.GetErrDesc()));
		}
		return satellites_in_view;
	}
}

public unsafe double HDOP {
	get {
		gtNmeaGGA pNmeaGGA = m_pNmeaGGA;
		double hdop = pNmeaGGA.GetHDOP();
		if (pNmeaGGA.GetErrNum() != 0) {
			throw new System.Exception(new String(pNmeaGGA.GetErrDesc()));
		}
		return hdop;
	}
}

private unsafe void m_check_err() {
	gtNmeaGGA pNmeaGGA = m_pNmeaGGA;
	if (pNmeaGGA.GetErrNum() != 0) {
		throw new System.Exception(
			new String(pNmeaGGA.GetErrDesc()));
	}
}

}
}
