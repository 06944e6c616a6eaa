/*
 * Represents one position backed by a gtDatumCalc, and keeps geodetic longitude and latitude in
 * step with grid easting and northing. The sync is lazy and uses two flags. Setting longitude
 * marks the grid dirty, and setting easting or northing marks the datum dirty. A getter then runs
 * CalcGrid or CalcLongLat and clears its flag only when m_copy_err reports 0, so a failed
 * recalculation is retried on the next read. Most public methods take EnterLock/ExitLock and clear
 * m_err_num and m_err_desc on entry. Degree, minute and second caches are refreshed after each
 * longitude or latitude change. Custom grids and datums are handed out with an extra reference
 * that the caller releases.
 */
using System;

namespace GpsToolsNET
{

internal partial class gtPosition : gtObject
{
    private gtDatumCalc m_pDatumCalc;
    /// <summary>
    /// Kept separately from m_pDatumCalc.altitude, which holds the ellipsoid altitude.
    /// </summary>
    private double m_alt_sea_level;
    private short m_lat_degrees;
    private short m_lat_minutes;
    private double m_lat_seconds;
    private short m_long_degrees;
    private short m_long_minutes;
    private double m_long_seconds;
    private bool m_datum_dirty;
    private bool m_grid_dirty;
    /// <summary>
    /// m_init sets this true; most methods shown here set it false.
    /// </summary>
    private bool m_fresh;
    private bool m_license_valid;
    /// <summary>
    /// Raised by each setter in this file (longitude, easting and northing); Copy does not carry it
    /// over.
    /// </summary>
    private int m_modified_count;

    /// <summary>
    /// The angles are radians. Latitude and longitude go straight into the datum calc, and
    /// m_set_long_dms then normalises the longitude to within ±π while filling the DMS caches.
    /// </summary>
    public gtPosition(double lat, double lon, double alt_sea_level, double alt_elipsoid, short datum_inx)
    {
        bool constructed = false;
        try
        {
            m_init();

            m_pDatumCalc = new gtDatumCalc();

            m_fresh = false;
            m_license_valid = true;

            m_pDatumCalc.datumInx = datum_inx;
            m_pDatumCalc.latitude = lat;
            m_pDatumCalc.longitude = lon;

            m_alt_sea_level = alt_sea_level;
            m_pDatumCalc.altitude = alt_elipsoid;

            m_set_lat_dms();
            m_set_long_dms();
            constructed = true;

            return;
        }
        finally
        {
            if (!constructed) {
                Destroy();
            }
        }
    }

    /// <summary>
    /// The DMS fields are filled by ParseDDMM and used as parsed, and the longitude is not
    /// normalised here. For example, 51 degrees 30 minutes 0 seconds gives (30/60 + 51 + 0)/180·π ≈
    /// 0.8988 rad. A null hemisphere leaves the value positive.
    /// </summary>
    public gtPosition(gtString lat, gtString lon, gtString hemi_lat, gtString hemi_lon, gtString alt_sea_level, gtString alt_elipsoid, short datum_inx)
    {
        bool constructed = false;
        try
        {
            m_init();

            m_pDatumCalc = new gtDatumCalc();
            m_fresh = false;
            m_license_valid = true;
            m_pDatumCalc.datumInx = datum_inx;

            gtNmeaSentence.ParseDDMM(lon, ref m_long_degrees, ref m_long_minutes, ref m_long_seconds);
            m_pDatumCalc.longitude = (m_long_minutes / 60.0D + m_long_degrees + m_long_seconds / 3600.0D) / 180.0D * Math.PI;
            if ((hemi_lon != null) && (hemi_lon.GetChar(0) == 87)) { // 'W'
                m_pDatumCalc.longitude = -m_pDatumCalc.longitude;
            }

            gtNmeaSentence.ParseDDMM(lat, ref m_lat_degrees, ref m_lat_minutes, ref m_lat_seconds);
            m_pDatumCalc.latitude = (m_lat_minutes / 60.0D + m_lat_degrees + m_lat_seconds / 3600.0D) / 180.0D * Math.PI;
            if ((hemi_lat != null) && (hemi_lat.GetChar(0) == 83)) { // 'S'
                m_pDatumCalc.latitude = -m_pDatumCalc.latitude;
            }

            m_alt_sea_level = 0.0D;
            m_pDatumCalc.altitude = 0.0D;
            if (alt_sea_level != null) {
                m_alt_sea_level = alt_sea_level.ToDouble();
            }

            // Ellipsoid altitude is the given value plus the sea-level altitude: sea level "100"
            // and ellipsoid "47" give 147. If the ellipsoid string is null, altitude stays 0 even
            // when a sea-level value was given.
            if (alt_elipsoid != null)
            {
                m_pDatumCalc.altitude = alt_elipsoid.ToDouble() + m_alt_sea_level;
            }
            constructed = true;
            return;
        }
        finally
        {
            if (!constructed) {
                Destroy();
            }
        }
    }

    /// <summary>
    /// Leaves the defaults from m_init, with m_fresh true and all coordinates zero, and records the
    /// license flag, which m_check_license trusts once it is true.
    /// </summary>
    public gtPosition([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool license_ok)
    {
        bool constructed = false;
        try
        {
            m_init();
            m_pDatumCalc = new gtDatumCalc();
            m_license_valid = license_ok;
            constructed = true;
            return;
        }
        finally
        {
            if (!constructed) {
                Destroy();
            }
        }
    }

    /// <summary>
    /// Builds the copy with license_ok true, so the copy's license counts as valid, and its
    /// m_modified_count starts at 0. CopyData gives it its own custom grid and datum objects.
    /// Everything runs under this object's lock.
    /// </summary>
    public unsafe gtPosition Copy()
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }

        gtPosition copy = new gtPosition(true);

        copy.m_pDatumCalc.CopyData(m_pDatumCalc);
        copy.m_alt_sea_level = m_alt_sea_level;
        copy.m_lat_degrees = m_lat_degrees;
        copy.m_lat_minutes = m_lat_minutes;
        copy.m_lat_seconds = m_lat_seconds;
        copy.m_long_degrees = m_long_degrees;
        copy.m_long_minutes = m_long_minutes;
        copy.m_long_seconds = m_long_seconds;
        copy.m_datum_dirty = m_datum_dirty;
        copy.m_grid_dirty = m_grid_dirty;
        copy.m_fresh = m_fresh;
        ExitLock();

        return copy;
    }

    public unsafe double GetLatitudeRads()
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        // Recalculates only when easting or northing were set since the last conversion. On
        // failure the old latitude is returned and the flag stays set.
        m_recalc_lonlat();
        m_fresh = false;
        double latitude = m_pDatumCalc.latitude;
        ExitLock();

        return latitude;
    }

    public unsafe double GetLongitudeRads()
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        m_recalc_lonlat();
        m_fresh = false;
        double longitude = m_pDatumCalc.longitude;
        ExitLock();

        return longitude;
    }

    public unsafe void SetLongitudeRads(double v)
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        // Clearing m_datum_dirty means a pending easting/northing-to-longitude/latitude
        // recalculation will not run. The new longitude is taken as the source, and the grid is
        // marked for recalculation.
        m_fresh = false;
        m_pDatumCalc.longitude = v;
        // Also writes the normalised longitude back: a value of 4 rad is stored as 4 − 2π ≈
        // −2.283.
        m_set_long_dms();
        m_grid_dirty = true;
        m_datum_dirty = false;
        ++m_modified_count;
        ExitLock();
    }

    public double GetLatitudeDecDeg()
    {
        // Example: a latitude of π/4 rad gives 45 degrees.
        return GetLatitudeRads() * 180.0D / Math.PI;
    }

    public double GetLongitudeDecDeg()
    {
        return GetLongitudeRads() * 180.0D / Math.PI;
    }

    public void SetLatitudeDecDeg(double v)
    {
        SetLatitudeRads(v / 180.0D * Math.PI);
    }

    public void SetLongitudeDecDeg(double v)
    {
        SetLongitudeRads(v / 180.0D * Math.PI);
    }

    /// <summary>
    /// Each part is converted to radians and summed. For example, 1°30'0" with hemisphere "W" gives
    /// −1.5° ≈ −0.02618 rad. Only a first character 'W' negates the value.
    /// </summary>
    public unsafe void SetLongitudeDMS(double degrees, double minutes, double seconds, gtString hemi)
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        m_fresh = false;
        double tmp_longitude = degrees / 180.0D * Math.PI + minutes / 180.0D / 60.0D * Math.PI + seconds / 180.0D / 3600.0D * Math.PI;

        if ((hemi.GetChar(0) == 87)) { // 'W'
                tmp_longitude = (-tmp_longitude);
        }

        m_pDatumCalc.longitude = tmp_longitude;
        m_set_long_dms();
        m_grid_dirty = true;
        m_datum_dirty = false;
        ++m_modified_count;
        ExitLock();
    }

    public unsafe short GetDatum()
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        m_fresh = false;
        short datum_inx = m_pDatumCalc.datumInx;
        ExitLock();

        return datum_inx;
    }

    public unsafe double GetEasting()
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        // Same steps as m_recalc_grid: the grid is recalculated only while dirty, and the flag is
        // cleared only on success.
        if (m_grid_dirty)
        {
            m_pDatumCalc.CalcGrid();
            if (m_copy_err(m_pDatumCalc) == 0) {
                m_grid_dirty = false;
            }
        }
        m_fresh = false;
        double easting = m_pDatumCalc.easting;
        ExitLock();

        return easting;
    }

    public unsafe double GetNorthing()
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        if (m_grid_dirty)
        {
            m_pDatumCalc.CalcGrid();
            if (m_copy_err(m_pDatumCalc) == 0) {
                m_grid_dirty = false;
            }
        }
        m_fresh = false;
        double northing = m_pDatumCalc.northing;
        ExitLock();

        return northing;
    }

    public unsafe void SetEasting(double v)
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        m_fresh = false;
        m_pDatumCalc.easting = v;
        // The reverse of the longitude setters: easting becomes the source, any pending grid
        // recalculation is dropped, and longitude and latitude are recalculated on their next
        // read.
        m_grid_dirty = false;
        m_datum_dirty = true;
        ++m_modified_count;
        ExitLock();
    }

    public unsafe void SetNorthing(double v)
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        m_fresh = false;
        m_pDatumCalc.northing = v;
        m_grid_dirty = false;
        m_datum_dirty = true;
        ++m_modified_count;
        ExitLock();
    }

    public unsafe gtString GetZoneStr()
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        // A grid index of 0 is taken as no grid here and in IsSameGrid and MakeSameGrid. In that
        // case the easting and northing are not recalculated and m_fresh is left as it was.
        if (m_pDatumCalc.gridInx != 0)
        {
            // now ensure the easting and northing are up-to-date
            m_recalc_grid();
            m_fresh = false;
        }
        // The returned string is released by the callers in this file with ReleaseObject, then
        // Destroy when the count reaches zero.
        var zone_str = m_pDatumCalc.GetZoneStr();
        ExitLock();

        return zone_str;
    }

    public unsafe short GetGrid()
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        m_fresh = false;
        short grid_inx = m_pDatumCalc.gridInx;
        ExitLock();

        return grid_inx;
    }

    /// <summary>
    /// Read without taking the lock.
    /// </summary>
    public int GetModifiedCount()
    {
        return m_modified_count;
    }

    /// <summary>
    /// Returns false for null or when this position has no grid. Two custom grids are compared with
    /// gtCustomGrid.Compare. Otherwise the grid indexes must match and the zone numbers must be
    /// equal. If only one side has a custom grid, the indexes differ and the result is false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public unsafe bool IsSameGrid(gtPosition pos)
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        if (pos == null)
        {
            ExitLock();
            return false;
        }
        var same_grid = false;
        short grid_inx = m_pDatumCalc.gridInx;
        if (grid_inx != 0)
        {
            if ((grid_inx == (short)Grid.CUSTOM_GRID) && (pos.GetGrid() == (short)Grid.CUSTOM_GRID))
            {
                gtCustomGrid pos_custom_grid = pos.GetCustomGrid();
                gtCustomGrid local_custom_grid = GetCustomGrid();
                same_grid = local_custom_grid.Compare(pos_custom_grid);
                if ((pos_custom_grid != null) && (pos_custom_grid.ReleaseObject() == 0)) {
                    pos_custom_grid.Destroy();
                }
                if ((local_custom_grid != null) && (local_custom_grid.ReleaseObject() == 0)) {
                    local_custom_grid.Destroy();
                }
            }
            else if (m_pDatumCalc.gridInx == pos.GetGrid())
            {
                // Despite its name, local_zone_str holds pos's zone string. A null string counts
                // as zone 0.
                var local_zone_str = pos.GetZoneStr();

                int local_zone_num;
                if (local_zone_str != null) {
                    local_zone_num = local_zone_str.ToInt();
                } else {
                    local_zone_num = 0;
                }
                // The own zone is worked out again too when latitude or longitude changed.
                m_recalc_grid();
                if (m_pDatumCalc.zoneNum == local_zone_num) {
                    same_grid = true;
                }
                if ((local_zone_str != null) && (local_zone_str.ReleaseObject() == 0)) {
                    local_zone_str.Destroy();
                }
            }
        }
        ExitLock();

        return same_grid;
    }

    /// <summary>
    /// Two custom datums are compared by content through Compare. In every other case, the result
    /// is equality of the two datum indexes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public unsafe bool IsSameDatum(gtPosition pos)
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        if (pos == null)
        {
            ExitLock();
            return false;
        }
        bool same_datum = false;
        gtCustomDatum pos_custom_datum;
        gtCustomDatum local_custom_datum;
        // Both handles come from GetCustomDatum, which never returns null and adds a reference, so
        // each is released right after the comparison.
        if ((m_pDatumCalc.datumInx == (short)Datum.CUSTOM_DATUM) && (pos.GetDatum() == (short)Datum.CUSTOM_DATUM))
        {
            pos.EnterLock();
            pos_custom_datum = pos.m_pDatumCalc.GetCustomDatum();
            pos.ExitLock();
            EnterLock();
            local_custom_datum = m_pDatumCalc.GetCustomDatum();
            ExitLock();
            same_datum = local_custom_datum.Compare(pos_custom_datum);
            if ((pos_custom_datum != null) && (pos_custom_datum.ReleaseObject() == 0)) {
                pos_custom_datum.Destroy();
            }
            if ((local_custom_datum != null) && (local_custom_datum.ReleaseObject() == 0)) {
                local_custom_datum.Destroy();
            }
        }
        else if (m_pDatumCalc.datumInx == pos.GetDatum())
        {
            same_datum = true;
        }
        ExitLock();

        return same_datum;
    }

    /// <summary>
    /// A null pos, or one whose grid index is 0, leaves this position unchanged.
    /// </summary>
    public unsafe void MakeSameGrid(gtPosition pos)
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        if ((pos == null) || (pos.GetGrid() == 0))
        {
            ExitLock();
        }
        else
        {
            if (pos.GetGrid() == (short)Grid.CUSTOM_GRID)
            {
                pos.EnterLock();
                var local_custom_grid = pos.m_pDatumCalc.GetCustomGrid();
                pos.ExitLock();
                // SetCustomGrid stores the object itself, so afterwards both positions hold the
                // same gtCustomGrid instance and a later change to it affects both. The reference
                // added by GetCustomGrid is released right after.
                SetCustomGrid(local_custom_grid);
                if ((local_custom_grid != null) && (local_custom_grid.ReleaseObject() == 0)) {
                    local_custom_grid.Destroy();
                }
            }
            else
            {
                var local_zone_str = pos.GetZoneStr();
                // The grid index is set before the zone string.
                SetGrid(pos.GetGrid());
                SetZoneStr(local_zone_str);
                if ((local_zone_str != null) && (local_zone_str.ReleaseObject() == 0)) {
                    local_zone_str.Destroy();
                }
            }
            ExitLock();
        }
    }

    /// <summary>
    /// Same scheme as MakeSameGrid: a custom datum ends up shared between the two positions, and
    /// any other datum is copied by index.
    /// </summary>
    public unsafe void MakeSameDatum(gtPosition pos)
    {
        EnterLock();
        m_err_num = 0;
        if (m_err_desc != null)
        {
            Module1.delete(m_err_desc);
            m_err_desc = null;
        }
        if (pos == null)
        {
            ExitLock();
        }
        else
        {
            if (pos.GetDatum() == (short)Datum.CUSTOM_DATUM)
            {
                pos.EnterLock();
                var local_custom_datum = pos.m_pDatumCalc.GetCustomDatum();
                pos.ExitLock();
                SetCustomDatum(local_custom_datum);
                if ((local_custom_datum != null) && (local_custom_datum.ReleaseObject() == 0)) {
                    local_custom_datum.Destroy();
                }
            }
            else
            {
                SetDatum(pos.GetDatum());
            }
            ExitLock();
        }
    }

    /// <summary>
    /// Never returns null; the caller owns the added reference and must release it.
    /// </summary>
    public gtCustomGrid GetCustomGrid()
    {
        EnterLock();
        var custom_grid = m_pDatumCalc.GetCustomGrid();
        ExitLock();

        return custom_grid;
    }

    public gtCustomDatum GetCustomDatum()
    {
        EnterLock();
        gtCustomDatum custom_datum = m_pDatumCalc.GetCustomDatum();
        ExitLock();

        return custom_datum;
    }

    /// <summary>
    /// Shared by all constructors, which then set their own values. The license starts as not
    /// valid.
    /// </summary>
    private void m_init()
    {
        m_alt_sea_level = 0.0D;
        m_datum_dirty = false;
        m_grid_dirty = false;
        m_fresh =  true;
        m_long_degrees = 0;
        m_long_minutes = 0;
        m_lat_minutes = 0;
        m_lat_degrees = 0;
        m_long_seconds = 0.0D;
        m_lat_seconds = 0.0D;
        m_license_valid = false;
        m_modified_count = 0;
    }

    /// <summary>
    /// The DMS caches are refreshed only when CalcLongLat succeeds, so they never describe a failed
    /// result.
    /// </summary>
    private void m_recalc_lonlat()
    {
        if (m_datum_dirty)
        {
            m_pDatumCalc.CalcLongLat();
            if (m_copy_err(m_pDatumCalc) == 0)
            {
                m_set_lat_dms();
                m_set_long_dms();
                m_datum_dirty = false;
            }
        }
    }

    private void m_recalc_grid()
    {
        if (m_grid_dirty)
        {
            m_pDatumCalc.CalcGrid();
            if (m_copy_err(m_pDatumCalc) == 0) {
                m_grid_dirty = false;
            }
        }
    }

    /// <summary>
    /// Normalises longitude in two steps. Whole turns are removed first, with int truncating toward
    /// zero: 7 rad → 7 − 2π ≈ 0.717. Then one ±2π shift handles values between π and 2π: 4 rad →
    /// −2.283. The DMS values use the absolute angle, so the sign is carried only by the radians.
    /// </summary>
    private void m_set_long_dms()
    {
        gtDatumCalc datum_calc = this.m_pDatumCalc;
        double lon = datum_calc.longitude;
        if ((lon > Math.PI) || (lon < -Math.PI)) {
            lon = lon - ((int)(lon / 6.283185307179586D)) * 2.0D * Math.PI;
        }

        if (lon > Math.PI) {
            lon = lon - 6.283185307179586D;
        } else if (lon < -Math.PI) {
            lon = lon + 6.283185307179586D;
        }
        datum_calc.longitude = lon;

        var dec_degrees = lon * 180.0D / Math.PI;
        if (dec_degrees < 0.0D) {
            dec_degrees = 0.0D - dec_degrees;
        }
        m_long_degrees = (short)((int)dec_degrees);

        short degrees = m_long_degrees;
        double dec_minutes = (dec_degrees - degrees) * 60.0D;
        var minutes = (short)((int)dec_minutes);
        m_long_minutes = minutes;

        // Seconds are rounded to the nearest thousandth, and values of 60 carry into the next
        // unit. For example, 10.9999999° gives 10° 59' with raw seconds 59.99964, which round to
        // 60.000. That becomes 0 seconds and 60 minutes, which then carries to 11° 0' 0".
        var seconds = ((int)((dec_degrees * 3600.0D - degrees * 3600.0D - minutes * 60.0D) * 1000.0D + 0.5D)) / 1000.0D;
        m_long_seconds = seconds;
        if (seconds >= 60.0D)
        {
            m_long_seconds = seconds - 60.0D;
            m_long_minutes = (short)(minutes + 1);
        }

        short new_minutes = m_long_minutes;
        if (new_minutes >= 60)
        {
            m_long_minutes = (short)(new_minutes - 60);
            m_long_degrees = (short)(degrees + 1);
        }
    }

    private void m_set_lat_dms()
    {
        double dec_degrees = m_pDatumCalc.latitude * 180.0D / Math.PI;
        if (dec_degrees < 0.0D) {
            dec_degrees = 0.0D - dec_degrees;
        }

        // Adding 5e-11 stops a value stored just below a whole number from truncating one unit
        // low: 29.99999999999 becomes 30.00000000004, giving 30 degrees, and its seconds then
        // round to 0. Latitude is not range-normalised here.
        short degrees = (short)(int)(dec_degrees + 5.0E-11D);
        m_lat_degrees = degrees;

        double degrees_value = degrees;
        double dec_minutes = (dec_degrees - degrees_value) * 60.0D + 5.0E-11D;
        var minutes = (short)((int)(dec_minutes));
        m_lat_minutes = minutes;

        double seconds = ((int)((dec_degrees * 3600.0D - degrees_value * 3600.0D - minutes * 60.0D) * 1000.0D + 0.5D)) / 1000.0D;
        m_lat_seconds = seconds;
        if (seconds >= 60.0D)
        {
            m_lat_seconds = seconds - 60.0D;
            m_lat_minutes = (short)(minutes + 1);
        }

        short new_minutes = m_lat_minutes;
        if (new_minutes >= 60)
        {
            m_lat_minutes = (short)(new_minutes - 60);
            m_lat_degrees = (short)(degrees + 1);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    private bool m_check_license()
    {
        // Once the license has been accepted, the result is cached and the key is not checked
        // again. On failure the license object's error is copied onto this position.
        if (!m_license_valid)
        {
            gtLicense license = new gtLicense();
            var local = (byte)(license.LicenseKey(null)? 1 : 0);
            m_license_valid = (local != 0);
            if (local == 0) {
                m_copy_err(license);
            }
            if ((license != null) && (license.ReleaseObject() == 0)) {
                license.DestroyLicense();
            }
        }
        return m_license_valid;
    }

    /// <summary>
    /// Turns a mathematical angle in radians, measured from east, into a compass bearing in
    /// degrees. East (0) gives π/2, which is 90°; west (π) gives −π/2, which wraps to 3π/2 = 270°.
    /// </summary>
    private double m_trig_to_bearing(double v)
    {
        v = 1.5707963267948966D - v;
        if (v < 0.0D) {
            v += 6.283185307179586D;
        }
        return v * 180.0D / Math.PI;
    }

    /// <summary>
    /// Inverse of m_trig_to_bearing, without wrapping: a bearing of 270 gives π/2 − 3π/2 = −π.
    /// </summary>
    private double m_bearing_to_trig(double v)
    {
        return 1.5707963267948966D - v * Math.PI / 180.0D;
    }

    /// <summary>
    /// Uses the same two-step normalisation to within ±π as m_set_long_dms.
    /// </summary>
    private double m_mod_pi(double a)
    {
        if ((a > Math.PI) || (a < -Math.PI)) {
            a -= (int)(a / 6.283185307179586D) * 2.0D * Math.PI;
        }

        if (a > Math.PI) {
            a -= 6.283185307179586D;
        } else if (a < -Math.PI) {
            a += 6.283185307179586D;
        }
        return a;
    }

    public void DisposePosition()
    {
        System.GC.SuppressFinalize(this);
        OnFinalize();
    }
}

}
