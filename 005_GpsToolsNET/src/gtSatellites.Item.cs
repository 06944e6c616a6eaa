using System;

namespace GpsToolsNET
{
	partial class gtSatellites
{
/// <summary>
/// index runs from 1 to GetCount(); the satellite comes back with an added reference, or null
/// when index is out of range.
/// </summary>
public gtSatellite Item(Int16 index) {
	m_clear_err();
	return (gtSatellite)m_list.GetByIndex(index);
}
}
}
