/*
 * Holds ground speed, heading, magnetic variation and a validity flag. These are filled by copying
 * another instance, by reading an RMC or VTG sentence, or through the setters. GetHeading,
 * GetMagneticVariation, GetValid and the setters first clear the error state, so an error check
 * made right after one of them reflects only that call.
 */
using System;

namespace GpsToolsNET
{
	partial class gtMovement : gtObject
{
public gtMovement() {
try {
	m_init();
} catch {
	Destroy();
	throw;
}}

public gtMovement(gtMovement that) {
try {
	m_init();
	that.m_clear_err();
	m_heading = that.m_heading;
	that.m_clear_err();
	m_magnetic_variation = that.m_magnetic_variation;
	that.m_clear_err();
	m_valid = that.m_valid;
	m_ground_speed = that.GetGroundSpeed(0);
} catch {
	Destroy();
	throw;
}}

/// <summary>
/// Dispatches on the sentence command. RMC and VTG sentences are parsed by their own classes and
/// the four values copied out; any other command leaves the movement invalid with every value at
/// zero.
/// </summary>
public gtMovement(gtNmeaSentence p_sentence) {
try {
	m_init();
	gtNmeaRMC rmc;
	gtNmeaVTG vtg;
	switch (p_sentence.GetCmd()) {
		case (int)NmeaCmd.GPRMC:
			rmc = new gtNmeaRMC(p_sentence, 1);
			m_ground_speed = rmc.GetGroundSpeed(0);
			m_heading = rmc.GetHeading();
			m_magnetic_variation = rmc.GetMagneticVariation();
			m_valid = rmc.GetValid();
			// The temporary parser is released once its values are copied, and disposed only when
			// that release leaves no references.
			if (rmc != null && rmc.ReleaseObject() == 0) rmc.Dispose();
			break;
		case (int)NmeaCmd.GPVTG:
			vtg = new gtNmeaVTG(p_sentence);
			m_ground_speed = vtg.GetGroundSpeed(0);
			m_heading = vtg.GetHeading();
			m_magnetic_variation = vtg.GetMagneticVariation();
			m_valid = vtg.GetValid();
			if (vtg != null && vtg.ReleaseObject() == 0) vtg.Dispose();
			break;
		default:
			m_valid = false;
			m_ground_speed = 0.0;
			m_heading = 0.0;
			m_magnetic_variation = 0.0;
			break;
	}

} catch {
	Destroy();
	throw;
}}

public double GetHeading() {
	m_clear_err();
	return m_heading;
}

public double GetMagneticVariation() {
	m_clear_err();
	return m_magnetic_variation;
}

public bool GetValid() {
	m_clear_err();
	return m_valid;
}

public void SetVelocity(double east, double north, double up) {
	m_clear_err();
}

public void SetGroundSpeed(double v) { m_clear_err(); m_ground_speed = v; }
public void SetHeading(double v) { m_clear_err(); m_heading = v; }
public void SetMagneticVariation(double v) { m_clear_err(); m_magnetic_variation = v; }
public void SetValid(bool v) { m_clear_err(); m_valid = v; }

public void GetSentence(gtNmeaSentence sentence) {
	m_clear_err();

	if (sentence != null &&
		sentence.GetCmd() != (int)NmeaCmd.GPRMC &&
		sentence.GetCmd() != (int)NmeaCmd.GPVTG) {
	}

}

public new void Dispose() { base.Dispose(); GC.SuppressFinalize(this); }


void m_init() {
	m_heading = 0.0;
	m_magnetic_variation = 0.0;
	m_valid = false;
	m_ground_speed = 0.0;
}

double m_ground_speed;
double m_heading;
double m_magnetic_variation;
bool m_valid;

}
}
