using System;

namespace GpsToolsNET
{
	partial class gtMovement
{
/// <summary>
/// The speed is held in knots; frm 0 gives knots, 1 m/s, 2 km/h and 3 statute mph, as in
/// gtNmeaRMC.GetGroundSpeed; any other frm gives knots.
/// </summary>
public double GetGroundSpeed(int frm) {
	m_clear_err();
	switch (frm) {
		case 1: return m_ground_speed * 0.51444341959472;
		case 2: return m_ground_speed * 1.85199631054099;
		case 3: return m_ground_speed * 1.1507771555;
	}
	return m_ground_speed;
}
}
}
