/*
 * Parses a GLL sentence into a validity flag, a UTC time and a horizontal position, and keeps the
 * source sentence. It uses the same reference counting as the GGA parser: getters add a reference
 * or return a copy, and each release disposes an object once its count reaches zero.
 */
using System;

namespace GpsToolsNET
{
	class gtNmeaGLL : gtObject
{

public gtNmeaGLL(gtNmeaSentence p_sentence,
		Int32 datum_inx) {
try {
	m_init();
	SetSentence(p_sentence, datum_inx);
} catch {
	Destroy();
	throw;
}}

public gtNmeaGLL() {
try {
	m_init();
} catch {
	Destroy();
	throw;
}}

public new void Dispose() { base.Dispose(); GC.SuppressFinalize(this); }

/// <summary>
/// Releases position, UTC and sentence and clears validity, matching what m_init leaves.
/// </summary>
public override void Close() {
	if (m_position != null &&
		m_position.ReleaseObject() == 0)
		m_position.Dispose();
	m_position = null;
	if (m_utc != null &&
		m_utc.ReleaseObject() == 0)
		m_utc.Dispose();
	m_utc = null;
	if (m_sentence != null &&
		m_sentence.ReleaseObject() == 0)
		m_sentence.Dispose();
	m_sentence = null;
	m_valid = false;
	m_sentence_dirty = true;
}

public gtDateTime GetUTC() {
	if (m_utc != null) m_utc.AddReference();
	return m_utc;
}
public void SetUTC(gtDateTime utc) {
	if (utc != null) utc.AddReference();
	if (m_utc != null &&
		m_utc.ReleaseObject() == 0)
		m_utc.Dispose();
	m_utc = null;
	m_utc = utc;
	m_sentence_dirty = true;
}
public bool GetValid() { return m_valid; }
public void SetValid(bool valid)
	{ if (m_valid != valid) { m_valid = valid; m_sentence_dirty = true; } }
public gtPosition GetPosition() {
	return m_position != null ? m_position.Copy() : null; }
public gtPosition GetPositionNoCopy() {
	if (m_position != null) {
		m_position.AddReference();
	}
	return m_position;
}
public void SetPosition(gtPosition position) {
	if (m_position != null &&
		m_position.ReleaseObject() == 0)
		m_position.Dispose();
	m_position = null;
	if (position != null) m_position = position.Copy();
	m_sentence_dirty = true;
}

public void SetSentence(gtNmeaSentence sentence, Int32 datum_inx) {
	if (sentence == null ||
		sentence.GetCmd() != (int)NmeaCmd.GPGLL) return;
	// Taken before Close, so that re-parsing the sentence already held cannot dispose it when
	// Close releases m_sentence.
	sentence.AddReference();
	Close();
	if (m_sentence != null &&
		m_sentence.ReleaseObject() == 0)
		m_sentence.Dispose();
	m_sentence = null;
	m_sentence = sentence;
	gtString f;
	f = sentence.GetField(6);
	if (f != null) {
		// Field 6 is the GLL status. Only 'A' counts as valid, so 'V' gives false, and a missing
		// field leaves the false that Close set.
		m_valid = f.GetChar(0) == 'A' ? true : false;
		if (f.ReleaseObject() == 0) f.Dispose();
	}
	// Unlike GGA, the time comes after the position, in field 5.
	gtString utc_time = m_sentence.GetField(5);
	m_utc = new gtDateTime(utc_time);
	if (utc_time != null && utc_time.ReleaseObject() == 0) utc_time.Dispose();
	gtString lat = m_sentence.GetField(1);
	gtString lon = m_sentence.GetField(3);
	gtString hemi_lat = m_sentence.GetField(2);
	gtString hemi_lon = m_sentence.GetField(4);
	// GLL carries no altitude or geoid separation, so null is passed for both; latitude, longitude
	// and their hemispheres come from fields 1 to 4.
	m_position = new gtPosition(lat, lon, hemi_lat, hemi_lon, null, null,
		(Int16)datum_inx);
	if (lat != null && lat.ReleaseObject() == 0) lat.Dispose();
	if (lon != null && lon.ReleaseObject() == 0) lon.Dispose();
	if (hemi_lat != null && hemi_lat.ReleaseObject() == 0) hemi_lat.Dispose();
	if (hemi_lon != null && hemi_lon.ReleaseObject() == 0) hemi_lon.Dispose();
	return;
}


void m_init() {
	m_valid = false;
	m_utc = null;
	m_position = null;
	m_sentence = null;
	m_sentence_dirty = true;
}

bool m_valid;
gtDateTime m_utc;
gtPosition m_position;
gtNmeaSentence m_sentence;
bool m_sentence_dirty;

}
}
