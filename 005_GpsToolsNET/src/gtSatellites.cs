using System;

namespace GpsToolsNET
{
	/// <summary>
	/// Collects satellites over a run of GSV messages, keyed by PRN, and marks the PRNs listed in
	/// GSA.
	/// </summary>
	partial class gtSatellites : gtObject
{
public gtSatellites() {
try {
	m_list = new gtLinkedList();
	m_list.Close();
	// Numbering of the expected GSV message starts at 1.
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
	int total_messages;
	if (str != null) {
		total_messages = str.ToShort();
	} else {
		total_messages = 0;
	}
	Int16 tmpInt16;
	tmpInt16 = (Int16)total_messages;
	if (str != null &&
		str.ReleaseObject() == 0) str.Dispose();
	// Field 2 is compared with the expected message number; any mismatch discards the collected
	// list and restarts at message 1.
	if (tmpInt16 != m_next_message) {
		m_cleanup();
		return false;
	}
	// get satellite info
	int count = p_sentence.GetCount();
	// Satellite blocks of four fields (PRN, elevation, azimuth, SNR) start at field 4.
	int field = 4;
	gtSatellite obj;
	Int16 tmpInt161, tmpInt162, tmpInt163, tmpInt164;

	while (field < count) {
		str = p_sentence.GetField(field);
		int tmp1;
		if (str != null) {
			tmp1 = (Int16)str.ToInt();
		} else {
			tmp1 = 0;
		}
		tmpInt161 = (Int16)tmp1;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		// A zero or missing PRN skips its whole four-field block.
		if (tmpInt161 == 0) {
			// empty row
			field = field + 4;
			continue;
		}
		obj = (gtSatellite)m_list.GetByHandle(tmpInt161);
		if (obj == null) {
			obj = new gtSatellite();
			obj.SetHandle(tmpInt161);
			m_list.Insert(obj);
		}
		++field;
		str = p_sentence.GetField(field);
		int tmp2;
		if (str != null) {
			tmp2 = str.ToShort();
		} else {
			tmp2 = 0;
		}
		tmpInt162 = (Int16)tmp2;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		obj.SetElevation(tmpInt162);
		++field;
		str = p_sentence.GetField(field);
		int tmp3;
		if (str != null) {
			tmp3 = str.ToShort();
		} else {
			tmp3 = 0;
		}
		tmpInt163 = (Int16)tmp3;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		obj.SetAzimuth(tmpInt163);
		++field;
		str = p_sentence.GetField(field);
		int tmp4;
		if (str != null) {
			tmp4 = str.ToShort();
		} else {
			tmp4 = 0;
		}
		tmpInt164 = (Int16)tmp4;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		obj.SetSNR(tmpInt164);
		// Drops the reference returned by the list lookup or held from creation; the list keeps
		// its own.
		if (obj != null &&
			obj.ReleaseObject() == 0) obj.Dispose();
		++field;
	}
	str = p_sentence.GetField(1);
	int tmp5;
	if (str != null) {
		tmp5 = str.ToShort();
	} else {
		tmp5 = 0;
	}
	Int16 tmp = (Int16)tmp5;
	if (str != null &&
		str.ReleaseObject() == 0) str.Dispose();
	// Returns true only when field 1 equals the expected number; otherwise the expected number is
	// advanced and false is returned.
	if (tmp == m_next_message) return true;
	++m_next_message;
	return false;
} else if (p_sentence.GetCmd() == (int)NmeaCmd.GPQSV) {
	// The GSA sentence: satellites not yet in the list are added,
	// and every listed one is marked as used for fix.
	gtString str;
	// GSA fields 3 to 14 hold up to twelve PRNs; zero entries are skipped.
	int field = 3;
	Int16 PRN;
	gtSatellite p;
	do {
		str = p_sentence.GetField(field);
		int tmp1;
		if (str != null) {
			tmp1 = (Int16)str.ToInt();
		} else {
			tmp1 = 0;
		}
		PRN = (Int16)tmp1;
		if (str != null &&
			str.ReleaseObject() == 0) str.Dispose();
		if (PRN == 0) ;
		else {
			p = (gtSatellite)m_list.GetByHandle(PRN);
			if (p == null) {
				p = new gtSatellite();
				p.SetHandle(PRN);
				m_list.Insert(p);
			}
			// Satellites already known from GSV are flagged too.
			p.SetUsedForFix(true);
			if (p != null &&
				p.ReleaseObject() == 0) p.Dispose();
		}
		++field;
	} while (field < 15);

        // GSA never completes a set, so it always returns false.
        return false;
	} else return false;
}
void m_cleanup() { m_list.Close(); m_next_message = 1; }

gtLinkedList m_list;
int m_next_message;

}
}
