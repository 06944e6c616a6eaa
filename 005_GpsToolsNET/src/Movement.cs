/*
 * Wraps an internal movement object for public use: each getter reads a value from it, then throws
 * an Exception carrying the inner error description whenever the inner error number is nonzero.
 */
using System;

namespace GpsToolsNET
{
public class Movement
{
	private gtMovement m_pMovement;

	private unsafe void m_check_err() {
		if (m_pMovement.GetErrNum() != 0) {
			throw new System.Exception(
				new String(m_pMovement.GetErrDesc()));
		}
	}

	internal Movement(gtMovement that) {
		m_pMovement = that;
	}

	public double Speed(Int16 frm) {
		double speed = m_pMovement.GetGroundSpeed(frm);
		m_check_err();
		return speed;
	}
	public double Heading {
		get {
			double heading = m_pMovement.GetHeading();
			m_check_err();
			return heading;
		}
	}
	public double MagneticVariation {
		get {
			double magvar = m_pMovement.GetMagneticVariation();
			m_check_err();
			return magvar;
		}
	}
}
}
