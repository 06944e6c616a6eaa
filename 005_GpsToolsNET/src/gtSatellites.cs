/*
 * Builds a satellite table from NMEA GSV and GSA sentences, keyed by PRN through the list handle.
 * GSV messages must arrive in order, tracked by m_next_message, and Build returns true only once
 * the last message of a GSV series is consumed. GSA sentences mark their listed satellites as used
 * for the fix and always return false.
 */
using System;

namespace GpsToolsNET
{
	partial class gtSatellites : gtObject
{
public gtSatellites() {
try {
	m_list = new gtLinkedList();
	m_list.Close();
	m_next_message = 1;
} catch {
	Destroy();
	throw;
}}

public new void Dispose() { base.Dispose(); GC.SuppressFinalize(this); }

public override void Close() { m_list.Close(); m_next_message = 1; }

public Int16 GetCount() {
	m_clear_err();
	return (Int16)m_list.Count();
}

public bool Build(gtNmeaSentence p_sentence) {
	m_clear_err();
	if (p_sentence == null) return false;
	if (p_sentence.GetCmd() == (int)NmeaCmd.GPGSV) {
	gtString str;
	str = p_sentence.GetField(2);
	int message_value;
	if (str != null) {
		message_value = str.ToShort();
	} else {
		message_value = 0;
	}
	Int16 message_number;
	message_number = (Int16)message_value;
	if (str != null &&
		str.ReleaseObject() == 0) str.Dispose();
	// An out-of-sequence message discards the whole table and restarts at message 1, so a series
	// must be seen from its first message.
	if (message_number != m_next_message) {
		m_cleanup();
		return false;
	}
	// get satellite info
	int count = p_sentence.GetCount();
	// Satellite blocks start at field 4 and take four fields each: PRN, elevation, azimuth and
	// SNR. Four blocks therefore start at fields 4, 8, 12 and 16.
	int field = 4;
	gtSatellite satellite;
	Int16 prn, elevation, azimuth, snr;

	while (field < count) {
		str = p_sentence.GetField(field);
		int prn_value;
		if (str != null) {
			prn_value = (Int16)str.ToInt();
		} else {
			prn_value = 0;
		}
		prn = (Int16)prn_value;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		// A PRN of zero, from an empty or missing field, skips its whole four-field block.
		if (prn == 0) {
			// empty row
			field = field + 4;
			continue;
		}
		// Existing entries are updated in place, so a satellite reported again keeps its
		// used-for-fix flag.
		satellite = (gtSatellite)m_list.GetByHandle(prn);
		if (satellite == null) {
			satellite = new gtSatellite();
			satellite.SetHandle(prn);
			m_list.Insert(satellite);
		}
		++field;
		str = p_sentence.GetField(field);
		int elevation_value;
		if (str != null) {
			elevation_value = str.ToShort();
		} else {
			elevation_value = 0;
		}
		elevation = (Int16)elevation_value;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		satellite.SetElevation(elevation);
		++field;
		str = p_sentence.GetField(field);
		int azimuth_value;
		if (str != null) {
			azimuth_value = str.ToShort();
		} else {
			azimuth_value = 0;
		}
		azimuth = (Int16)azimuth_value;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		satellite.SetAzimuth(azimuth);
		++field;
		str = p_sentence.GetField(field);
		int snr_value;
		if (str != null) {
			snr_value = str.ToShort();
		} else {
			snr_value = 0;
		}
		snr = (Int16)snr_value;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		satellite.SetSNR(snr);
		if (satellite != null &&
			satellite.ReleaseObject() == 0) satellite.Dispose();
		++field;
	}
	str = p_sentence.GetField(1);
	int total_value;
	if (str != null) {
		total_value = str.ToShort();
	} else {
		total_value = 0;
	}
	Int16 total_messages = (Int16)total_value;
	if (str != null &&
		str.ReleaseObject() == 0) str.Dispose();
	// Example for a three-message series: message 1 returns false and expects 2, message 2 returns
	// false and expects 3, and message 3 returns true.
	if (total_messages == m_next_message) return true;
	++m_next_message;
	return false;
} else if (p_sentence.GetCmd() == (int)NmeaCmd.GPGSA) {
	// The GSA sentence: satellites not yet in the list are added,
	// and every listed one is marked as used for fix.
	gtString str;
	// The PRN slots are fields 3 through 14, twelve in all; a zero PRN marks an empty slot.
	int field = 3;
	Int16 PRN;
	gtSatellite satellite;
	do {
		str = p_sentence.GetField(field);
		int prn_value;
		if (str != null) {
			prn_value = (Int16)str.ToInt();
		} else {
			prn_value = 0;
		}
		PRN = (Int16)prn_value;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		if (PRN == 0) ;
		else {
			satellite = (gtSatellite)m_list.GetByHandle(PRN);
			if (satellite == null) {
				satellite = new gtSatellite();
				satellite.SetHandle(PRN);
				m_list.Insert(satellite);
			}
			// Satellites already known from GSV are flagged too.
			satellite.SetUsedForFix(true);
			if (satellite != null &&
				satellite.ReleaseObject() == 0) satellite.Dispose();
		}
		++field;
	} while (field < 15);

        return false;
	} else return false;
}
void m_cleanup() { m_list.Close(); m_next_message = 1; }

gtLinkedList m_list;
int m_next_message;

}
}
