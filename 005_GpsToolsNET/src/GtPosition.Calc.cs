/*
 * Reads and writes a position's angles and altitude, switches its datum and grid, and measures
 * distance and bearing to another position or moves this one. Latitude/longitude and grid
 * easting/northing both live in m_pDatumCalc: m_grid_dirty marks the grid values stale after an
 * angle change, and m_datum_dirty marks the angles stale after a grid move, so readers call
 * m_recalc_lonlat (or m_recalc_grid) first. The public methods work under EnterLock/ExitLock and
 * report failures through the error number and text instead of throwing, and a successful change
 * increments m_modified_count. Two-position work uses a converted copy of the other position,
 * released afterwards.
 */
using System;
using System.Globalization;

namespace GpsToolsNET
{

/// <summary>
/// gtPosition's second half: DMS and text output, altitude, the latitude setters, datum and grid
/// choice, and distance, bearing and move.
/// </summary>
internal partial class gtPosition
{
    /// <summary>
    /// The parts are the cached degree, minute and second fields; only the hemisphere comes from
    /// the sign of the radian latitude, so exactly 0 reads as "N".
    /// </summary>
    public void GetLatitudeDMS(ref short d, ref short m, ref double s, ref gtString hemi)
    {
        EnterLock();
        m_clear_err();
        // Recalculating first means a grid move made since the last read shows up in the returned
        // parts.
        m_recalc_lonlat();
        m_fresh = false;
        d = m_lat_degrees;
        m = m_lat_minutes;
        s = m_lat_seconds;
        hemi = new gtString((m_pDatumCalc.latitude < 0.0D) ? "S" : "N");
        ExitLock();
    }

    /// <summary>
    /// Same as GetLatitudeDMS for longitude: negative gives "W", zero gives "E".
    /// </summary>
    public void GetLongitudeDMS(ref short d, ref short m, ref double s, ref gtString hemi)
    {
        EnterLock();
        m_clear_err();
        m_recalc_lonlat();
        m_fresh = false;
        d = m_long_degrees;
        m = m_long_minutes;
        s = m_long_seconds;
        hemi = new gtString((m_pDatumCalc.longitude < 0.0D) ? "W" : "E");
        ExitLock();
    }

    /// <summary>
    /// frm 0: signed decimal degrees ("-33.950000"); 1: degrees and decimal minutes with the
    /// hemisphere ("33 57.0000 S"); 2: degrees, minutes, seconds ("33 57 0.000 S").
    /// </summary>
    public gtString GetLatitudeString(short frm)
    {
        EnterLock();
        m_clear_err();
        m_recalc_lonlat();
        m_fresh = false;
        var text = m_angle_string(m_pDatumCalc.latitude, frm, m_lat_degrees, m_lat_minutes, m_lat_seconds, "N", "S");
        ExitLock();

        return text;
    }

    public gtString GetLongitudeString(short frm)
    {
        EnterLock();
        m_clear_err();
        m_recalc_lonlat();
        m_fresh = false;
        var text = m_angle_string(m_pDatumCalc.longitude, frm, m_long_degrees, m_long_minutes, m_long_seconds, "E", "W");
        ExitLock();

        return text;
    }

    /// <summary>
    /// frm 0 is the sea-level altitude, 1 the ellipsoid altitude that datum changes move.
    /// </summary>
    public double GetAltitude(short frm)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        double altitude = 0.0D;
        if (frm == 0) {
            altitude = m_alt_sea_level;
        } else if (frm == 1) {
            altitude = m_pDatumCalc.altitude;
        } else {
            // An unknown frm leaves the error set and still returns 0.0, so callers must check the
            // error, not the value.
            m_error(10, "Unknown altitude format");
        }
        ExitLock();

        return altitude;
    }

    public void SetAltitude(double alt, short frm)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        if (frm == 0) {
            m_alt_sea_level = alt;
        } else if (frm == 1) {
            m_pDatumCalc.altitude = alt;
        } else {
            m_error(10, "Unknown altitude format");
        }
        // Only a known frm counts as a modification.
        if (m_err_num == 0) {
            ++m_modified_count;
        }
        ExitLock();
    }

    public void SetLatitudeRads(double v)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        m_pDatumCalc.latitude = v;
        // The DMS fields are refreshed from the new radians; the angles are now authoritative, so
        // the grid is marked stale and the angles are not.
        m_set_lat_dms();
        m_grid_dirty = true;
        m_datum_dirty = false;
        ++m_modified_count;
        ExitLock();
    }

    public void SetLatitudeDMS(double degrees, double minutes, double seconds, gtString hemi)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        // Example: 33, 57, 0 gives (33 + 57/60 + 0/3600) = 33.95 degrees, about 0.592539 rad.
        double tmp_latitude = degrees / 180.0D * Math.PI + minutes / 180.0D / 60.0D * Math.PI + seconds / 180.0D / 3600.0D * Math.PI;

        // Only an uppercase 'S' makes the value negative; any other first character is taken as
        // north.
        if ((hemi.GetChar(0) == 83)) { // 'S'
                tmp_latitude = (-tmp_latitude);
        }

        m_pDatumCalc.latitude = tmp_latitude;
        m_set_lat_dms();
        m_grid_dirty = true;
        m_datum_dirty = false;
        ++m_modified_count;
        ExitLock();
    }

    /// <summary>
    /// Converts the position into the new datum (index 28: the custom datum already held).
    /// </summary>
    public void SetDatum(short datum_inx)
    {
        // m_convert_datum takes the lock itself, so none is taken here.
        m_convert_datum(datum_inx, null);
    }

    public void SetCustomDatum(gtCustomDatum v)
    {
        // A null datum only sets error 3; the position and m_modified_count stay unchanged.
        if (v == null)
        {
            EnterLock();
            m_error(3, "The custom datum is not set");
            ExitLock();
            return;
        }
        m_convert_datum((short)Datum.CUSTOM_DATUM, v);
    }

    /// <summary>
    /// Latitude/longitude are brought up to date in the old grid first; a zone fixed for the old
    /// grid does not carry over.
    /// </summary>
    public void SetGrid(short grid_inx)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        // An index outside 0 to 52 changes nothing but the error.
        if ((grid_inx < 0) || (grid_inx > 52)) {
            m_error(4, "Unknown grid");
        }
        else
        {
            m_recalc_lonlat();
            m_pDatumCalc.gridInx = grid_inx;
            m_pDatumCalc.fixed_utm_zone = 0;
            m_grid_dirty = true;
            ++m_modified_count;
        }
        ExitLock();
    }

    public void SetCustomGrid(gtCustomGrid v)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        m_recalc_lonlat();
        // As in SetGrid, the angles are made current in the old grid before the custom grid
        // replaces it.
        m_pDatumCalc.SetCustomGrid(v);
        m_pDatumCalc.fixed_utm_zone = 0;
        m_grid_dirty = true;
        ++m_modified_count;
        ExitLock();
    }

    /// <summary>
    /// When easting/northing were set last they are now read in the new zone; otherwise the grid
    /// is worked out again in it.
    /// </summary>
    public void SetZoneStr(gtString zone)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        m_pDatumCalc.SetZoneStr(zone);
        // m_copy_err takes m_pDatumCalc's error into this position and returns its number; a
        // refused zone leaves the flags and the count unchanged.
        if (m_copy_err(m_pDatumCalc) == 0)
        {
            m_grid_dirty = !m_datum_dirty;
            ++m_modified_count;
        }
        ExitLock();
    }

    /// <summary>
    /// method 1: great circle in metres, 2: great circle in radians, 3: straight line on this
    /// position's grid. pos is taken into this position's datum (or grid and zone) first.
    /// </summary>
    public double Distance(gtPosition pos, int method)
    {
        EnterLock();
        double distance = 0.0D;
        // The calculation uses a converted copy, so pos itself is never changed; on failure
        // distance stays 0 with the error set, the same value two equal points give.
        gtPosition other = m_other_in_frame(pos, method);
        if (other != null)
        {
            if (method == 3)
            {
                double de = other.GetEasting() - GetEasting();
                double dn = other.GetNorthing() - GetNorthing();
                // Plain Pythagoras on the grid: de 3 and dn 4 give 5.
                distance = Math.Sqrt(de * de + dn * dn);
            }
            else
            {
                double lat1 = GetLatitudeRads();
                double lon1 = GetLongitudeRads();
                double lat2 = other.GetLatitudeRads();
                double lon2 = other.GetLongitudeRads();
                double sin_dlat = Math.Sin((lat2 - lat1) / 2.0D);
                double sin_dlon = Math.Sin((lon2 - lon1) / 2.0D);
                // Haversine formula; Math.Min clamps rounding just above 1 that would make Asin
                // return NaN for nearly opposite points. Example: two equator points 1 degree
                // apart give sin_dlon 0.0087265, so the result is 2 * asin(0.0087265) = 0.0174533
                // rad.
                distance = 2.0D * Math.Asin(Math.Min(1.0D, Math.Sqrt(sin_dlat * sin_dlat + Math.Cos(lat1) * Math.Cos(lat2) * sin_dlon * sin_dlon)));
                if (method == 1) {
                    // The central angle in radians times the earth radius gives metres.
                    distance *= gtDatumCalc.EARTH_RADIUS;
                }
            }
            // Releasing also takes over the copy's error if this position has none yet.
            m_release_other(other);
        }
        ExitLock();

        return distance;
    }

    /// <summary>
    /// Initial bearing in degrees (0 to 360, clockwise from north) along the great circle, or on
    /// the grid for method 3.
    /// </summary>
    public double BearingDeg(gtPosition pos, int method)
    {
        EnterLock();
        double bearing = 0.0D;
        gtPosition other = m_other_in_frame(pos, method);
        if (other != null)
        {
            double trig;
            if (method == 3)
            {
                double de = other.GetEasting() - GetEasting();
                double dn = other.GetNorthing() - GetNorthing();
                // Atan2(dn, de) is the angle counterclockwise from east: due east gives 0, due
                // north gives pi/2.
                trig = Math.Atan2(dn, de);
            }
            else
            {
                double lat1 = GetLatitudeRads();
                double lon1 = GetLongitudeRads();
                double lat2 = other.GetLatitudeRads();
                double dlon = m_mod_pi(other.GetLongitudeRads() - lon1);
                double course = Math.Atan2(Math.Sin(dlon) * Math.Cos(lat2), Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dlon));
                // course is measured clockwise from north; pi/2 minus it gives the same
                // east-based, counterclockwise angle as the grid branch, so one conversion to a
                // bearing serves both. Example: due north, course 0, becomes pi/2.
                trig = 1.5707963267948966D - course;
            }
            bearing = m_trig_to_bearing(m_mod_pi(trig));
            m_release_other(other);
        }
        ExitLock();

        return bearing;
    }

    /// <summary>
    /// Moves by distance (metres for methods 1 and 3, radians for 2) along bearing in degrees:
    /// along the great circle, or straight on the grid for method 3.
    /// </summary>
    public void MoveDeg(double distance, double bearing, int method)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        if (method == 3)
        {
            m_recalc_grid();
            if (m_err_num == 0)
            {
                double trig = m_bearing_to_trig(bearing);
                // Easting takes the cosine and northing the sine, matching the east-based angle
                // BearingDeg builds; bearing 90 moves only the easting by distance.
                m_pDatumCalc.easting += distance * Math.Cos(trig);
                m_pDatumCalc.northing += distance * Math.Sin(trig);
                // The moved easting/northing are now authoritative, so the angles are marked stale
                // instead of recalculated here.
                m_datum_dirty = true;
                ++m_modified_count;
            }
        }
        else if ((method == 1) || (method == 2))
        {
            m_recalc_lonlat();
            if (m_err_num == 0)
            {
                // Metres become a central angle in radians; method 2 already passes radians.
                double d = (method == 1) ? distance / gtDatumCalc.EARTH_RADIUS : distance;
                double course = bearing * Math.PI / 180.0D;
                double lat1 = m_pDatumCalc.latitude;
                double lat = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(course));
                double dlon = Math.Atan2(Math.Sin(course) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat));
                m_pDatumCalc.latitude = lat;
                // Example: on the equator with bearing 90, lat stays asin(0) = 0 and dlon equals
                // d, so the point moves d radians east; m_mod_pi keeps the new longitude in its
                // range.
                m_pDatumCalc.longitude = m_mod_pi(m_pDatumCalc.longitude + dlon);
                m_set_lat_dms();
                m_set_long_dms();
                m_grid_dirty = true;
                ++m_modified_count;
            }
        }
        else
        {
            m_error(11, "Unknown distance method");
        }
        ExitLock();
    }

    private void m_convert_datum(short datum_inx, gtCustomDatum custom_datum)
    {
        EnterLock();
        m_clear_err();
        m_fresh = false;
        // The angles are made current in the old datum before conversion; any failure leaves the
        // DMS fields, flags and count untouched.
        m_recalc_lonlat();
        if (m_err_num == 0)
        {
            m_pDatumCalc.ConvertDatum(datum_inx, custom_datum);
            if (m_copy_err(m_pDatumCalc) == 0)
            {
                m_set_lat_dms();
                m_set_long_dms();
                m_grid_dirty = true;
                ++m_modified_count;
            }
        }
        ExitLock();
    }

    /// <summary>
    /// A copy of pos in this position's datum, or for method 3 in its grid and zone; null (with
    /// the error set) for a missing position, an unknown method or a failed conversion.
    /// </summary>
    private gtPosition m_other_in_frame(gtPosition pos, int method)
    {
        m_clear_err();
        m_fresh = false;
        if (pos == null)
        {
            m_error(12, "No position given");
            return null;
        }
        if ((method < 1) || (method > 3))
        {
            m_error(11, "Unknown distance method");
            return null;
        }
        // A copy keeps pos unchanged; method 3 needs common easting/northing, so the copy is moved
        // into the same grid, otherwise only into the same datum.
        gtPosition other = pos.Copy();
        if (method == 3) {
            other.MakeSameGrid(this);
        } else {
            other.MakeSameDatum(this);
        }
        // A failed conversion takes over the copy's error and releases the copy before returning
        // null.
        if (m_copy_err(other) != 0)
        {
            m_release_other(other);
            return null;
        }
        return other;
    }

    private void m_release_other(gtPosition other)
    {
        // The first error wins: an error already set is not overwritten by the copy's.
        if (m_err_num == 0) {
            m_copy_err(other);
        }
        // Reference counted: the copy is destroyed only when its last reference is released.
        if (other.ReleaseObject() == 0) {
            other.Destroy();
        }
    }

    private unsafe void m_error(short num, string text)
    {
        gtString desc = new gtString(text);
        m_set_err(num, desc.CharString());
        // The description is released like any gtString once m_set_err has been given its text.
        if (desc.ReleaseObject() == 0) {
            desc.Destroy();
        }
    }

    private gtString m_angle_string(double rads, short frm, short degrees, short minutes, double seconds, string pos_hemi, string neg_hemi)
    {
        CultureInfo invariant = CultureInfo.InvariantCulture;
        string hemi = (rads < 0.0D) ? neg_hemi : pos_hemi;
        double dec_degrees = Math.Abs(rads) * 180.0D / Math.PI;
        if (frm == 0) {
            // Signed value with six decimals; the invariant culture keeps '.' as decimal separator
            // whatever the machine's locale.
            return new gtString((rads * 180.0D / Math.PI).ToString("0.000000", invariant));
        }
        if (frm == 1)
        {
            // Rounding total minutes before splitting avoids "60.0000" minutes: 33.9999999 degrees
            // gives 2039.999994, rounded 2040.0000, so 34 degrees and 0.0000.
            double total_minutes = Math.Round(dec_degrees * 60.0D, 4);
            int whole_degrees = (int)(total_minutes / 60.0D);
            return new gtString(whole_degrees.ToString(invariant) + " " + (total_minutes - whole_degrees * 60.0D).ToString("0.0000", invariant) + " " + hemi);
        }
        if (frm == 2) {
            // Uses the cached DMS fields, seconds with three decimals, rather than recomputing
            // from rads.
            return new gtString(degrees.ToString(invariant) + " " + minutes.ToString(invariant) + " " + seconds.ToString("0.000", invariant) + " " + hemi);
        }
        // An unknown frm gives error 10 and an empty string rather than throwing.
        m_error(10, "Unknown angle format");
        return new gtString("");
    }
}

}
