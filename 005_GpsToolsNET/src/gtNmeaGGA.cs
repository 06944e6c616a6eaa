/*
 * Parses a GGA sentence into validity, satellites in view, HDOP, a UTC time and a position, and
 * keeps the source sentence. Owned objects are reference counted: GetUTC and GetPositionNoCopy add
 * a reference, GetPosition returns a copy, and each release here disposes the object once its
 * count reaches zero. Setters set the dirty flag; the scalar ones do so only when the value
 * actually changes.
 */
using System;

namespace GpsToolsNET
{
	class gtNmeaGGA : gtObject
{

public gtNmeaGGA(gtNmeaSentence p_sentence,
		Int32 datum_inx) {
try {
	m_init();
	SetSentence(p_sentence, datum_inx);
} catch {
	Destroy();
	throw;
}}

public gtNmeaGGA() {
try {
	m_init();
} catch {
	Destroy();
	throw;
}}

public new void Dispose() { base.Dispose(); GC.SuppressFinalize(this); }

/// <summary>
/// Releases position, UTC and sentence and resets the scalars, leaving the same state m_init
/// produces.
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
	m_hdop = 0.0;
	m_valid = false;
	m_satellites_in_view = 0;
	m_sentence_dirty = true;
}

public bool GetValid() { return m_valid; }
public void SetValid(bool valid)
	{ if (m_valid != valid) { m_valid = valid; m_sentence_dirty = true; } }
public Int16 GetSatellitesInView() { return m_satellites_in_view; }
/// <summary>
/// The comparison uses the Int32 argument, but only its Int16 cast is stored; for example, 70000 is
/// stored as 4464.
/// </summary>
public void SetSatellitesInView(Int32 v)
	{ if (m_satellites_in_view != v) {
		m_satellites_in_view = (Int16)v; m_sentence_dirty = true;} }
public double GetHDOP() { return m_hdop; }
public void SetHDOP(double hdop)
	{ if (m_hdop != hdop) { m_hdop = hdop; m_sentence_dirty = true; } }
public gtDateTime GetUTC() {
	if (m_utc != null) m_utc.AddReference();
	return m_utc;
}
public void SetUTC(gtDateTime utc) {
	// The new reference is taken before the old one is released, so passing in the object already
	// held cannot dispose it midway.
	if (utc != null) utc.AddReference();
	if (m_utc != null &&
		m_utc.ReleaseObject() == 0)
		m_utc.Dispose();
	m_utc = null;
	m_utc = utc;
	m_sentence_dirty = true;
}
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
		sentence.GetCmd() != (int)NmeaCmd.GPGGA) return;
	// This reference matters when the incoming sentence is the one already held. Close releases
	// m_sentence, and without this extra reference that release could dispose it.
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
		// Field 6 is the GGA fix quality. Only a leading '0' marks the fix invalid, so quality 1
		// or 2 both count as valid.
		m_valid = f.GetChar(0) == '0' ? false : true;
		if (f.ReleaseObject() == 0) f.Dispose();
	}
	f = m_sentence.GetField(8);
	if (f != null) {
		m_hdop = f.ToDouble();
		if (f.ReleaseObject() == 0) f.Dispose();
	}
	f = m_sentence.GetField(7);
	if (f != null) {
		m_satellites_in_view = f.ToShort();
		if (f.ReleaseObject() == 0) f.Dispose();
	}
	gtString utc_time = m_sentence.GetField(1);
	m_utc = new gtDateTime(utc_time);
	if (utc_time != null && utc_time.ReleaseObject() == 0) utc_time.Dispose();
	gtString lat = m_sentence.GetField(2);
	gtString lon = m_sentence.GetField(4);
	gtString hemi_lat = m_sentence.GetField(3);
	gtString hemi_lon = m_sentence.GetField(5);
	gtString alt = m_sentence.GetField(9);
	gtString geoid_separation = m_sentence.GetField(11);
	// Latitude and longitude come with their hemisphere fields 3 and 5, altitude with field 9 and
	// geoid separation with field 11. datum_inx is narrowed to Int16, and each field string is
	// released once the position is built.
	m_position = new gtPosition(lat, lon, hemi_lat, hemi_lon, alt, geoid_separation,
		(Int16)datum_inx);
	if (lat != null && lat.ReleaseObject() == 0) lat.Dispose();
	if (lon != null && lon.ReleaseObject() == 0) lon.Dispose();
	if (hemi_lat != null && hemi_lat.ReleaseObject() == 0) hemi_lat.Dispose();
	if (hemi_lon != null && hemi_lon.ReleaseObject() == 0) hemi_lon.Dispose();
	if (alt != null && alt.ReleaseObject() == 0) alt.Dispose();
	if (geoid_separation != null && geoid_separation.ReleaseObject() == 0) geoid_separation.Dispose();
	return;
}


void m_init() {
	m_hdop = 0.0;
	m_valid = false;
	m_satellites_in_view = 0;
	m_utc = null;
	m_position = null;
	m_sentence = null;
	m_sentence_dirty = true;
}

double m_hdop;
bool m_valid;
Int16 m_satellites_in_view;
gtDateTime m_utc;
gtPosition m_position;
gtNmeaSentence m_sentence;
bool m_sentence_dirty;

}
}
