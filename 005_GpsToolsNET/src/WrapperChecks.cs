/*
 * Each wrapper class gets a private check that reads the error number of the object it wraps and
 * throws System.Exception with that object's error text when the number is non-zero. A zero number
 * returns without effect. The check only reads: it does not clear the wrapped object's error. new
 * String copies the zero-terminated text into a managed string, so the exception does not depend
 * on the wrapped object's buffer afterwards.
 */
using System;

namespace GpsToolsNET
{
// The public wrappers' error checks: a non-zero error number on the wrapped object becomes an
// exception carrying its text, as Movement does.
public partial class Position
{
	private unsafe void m_check_error() {
		if (m_gtPosition.GetErrNum() != 0) {
			// A null text pointer, which means the object holds no text, gives an exception with
			// an empty message.
			throw new System.Exception(
				new String(m_gtPosition.GetErrDesc()));
		}
	}
}

public partial class GpsFix
{
	private unsafe void m_check_error() {
		if (m_pGpsFix.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pGpsFix.GetErrDesc()));
		}
	}
}

public partial class CustomDatum
{
	private unsafe void m_check_error() {
		if (m_pCustomDatum.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pCustomDatum.GetErrDesc()));
		}
	}
}

public partial class ComStatus
{
	/// <summary>
	/// ComStatus, Satellite, Satellites, NmeaRMC, Quality and NmeaParser call this check
	/// m_check_err, and the other classes call it m_check_error.
	/// </summary>
	private unsafe void m_check_err() {
		if (m_pComStatus.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pComStatus.GetErrDesc()));
		}
	}
}

public partial class Satellite
{
	private unsafe void m_check_err() {
		if (m_pSatellite.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pSatellite.GetErrDesc()));
		}
	}
}

public partial class Satellites
{
	private unsafe void m_check_err() {
		if (m_pSatellites.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pSatellites.GetErrDesc()));
		}
	}
}

public partial class NmeaRMC
{
	private unsafe void m_check_err() {
		if (m_pNmeaRMC.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pNmeaRMC.GetErrDesc()));
		}
	}
}

public partial class Quality
{
	private unsafe void m_check_err() {
		if (m_pQuality.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pQuality.GetErrDesc()));
		}
	}
}

public partial class NmeaSentence
{
	private unsafe void m_check_error() {
		if (m_pNmeaSentence.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pNmeaSentence.GetErrDesc()));
		}
	}
}

public partial class NmeaParser
{
	private unsafe void m_check_err() {
		if (m_pEngine.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pEngine.GetErrDesc()));
		}
	}
}
}
