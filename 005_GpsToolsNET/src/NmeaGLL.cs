/*
 * Exposes a parsed GLL fix as Position, Valid and UTC properties. Each reads the wrapped object,
 * then throws an Exception with its error description when its error number is nonzero.
 */
using System;

namespace GpsToolsNET
{
public class NmeaGLL
{
internal NmeaGLL(gtNmeaGLL nmeagll)
{
	m_pNmeaGLL = nmeagll;
}

private gtNmeaGLL m_pNmeaGLL;

public Position Position {
	get {
		gtPosition pPosition = m_pNmeaGLL.GetPosition();
		m_check_err();
		return new Position(pPosition);
	}
}

public unsafe bool Valid {
	get {
		gtNmeaGLL pNmeaGLL = m_pNmeaGLL;
		bool valid = pNmeaGLL.GetValid();
		if (pNmeaGLL.GetErrNum() != 0) {
			throw new System.Exception(new String(pNmeaGLL.GetErrDesc()));
		}
		return valid;
	}

}

public unsafe System.DateTime UTC {
	get {
		gtNmeaGLL pNmeaGLL = m_pNmeaGLL;
		gtDateTime pUTC = pNmeaGLL.GetUTC();
		if (pNmeaGLL.GetErrNum() != 0) {
			throw new System.Exception(new String(pNmeaGLL.GetErrDesc()));
		}
		System.DateTime dt;
		if (pUTC != null) {
			dt = pUTC.GetDateTimeNET();
		} else {
			// A UTC missing from the sentence maps to DateTime.MinValue, a zero-tick value, so
			// callers can test for it without a null check.
			dt = new System.DateTime(0);
		}
		return dt;
	}
}

private unsafe void m_check_err() {
	gtNmeaGLL pNmeaGLL = m_pNmeaGLL;
	if (pNmeaGLL.GetErrNum() != 0) {
		throw new System.Exception(
			new String(pNmeaGLL.GetErrDesc()));
	}
}

}
}
