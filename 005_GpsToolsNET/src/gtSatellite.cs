/*
 * Stores one satellite's elevation, azimuth, SNR and a used-for-fix flag, all zero or false until
 * set. The satellite list that holds these objects identifies each one by its handle.
 */
using System;

namespace GpsToolsNET
{
	internal class gtSatellite : gtObject
{
public gtSatellite() {
try {
	m_Elevation = 0;
	m_Azimuth = 0;
	m_SNR = 0;
	m_used_for_fix = false;
} catch {
	Destroy();
	throw;
}}

public new void Dispose() { base.Dispose(); GC.SuppressFinalize(this); }

public Int16 GetElevation() { return m_Elevation; }
public void SetElevation(Int16 v) { m_Elevation = v; }

public Int16 GetAzimuth() { return m_Azimuth; }
public void SetAzimuth(Int16 v) { m_Azimuth = v; }

public Int16 GetSNR() { return m_SNR; }
public void SetSNR(Int16 v) { m_SNR = v; }

public bool GetUsedForFix() { return m_used_for_fix; }
public void SetUsedForFix(bool v) { m_used_for_fix = v; }


Int16 m_Elevation;
Int16 m_Azimuth;
Int16 m_SNR;
bool m_used_for_fix;

}
}
