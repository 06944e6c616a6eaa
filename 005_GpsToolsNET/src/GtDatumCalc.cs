/*
 * Holds one position's working values for datum and grid conversion: geodetic longitude, latitude
 * and altitude, grid easting and northing, and the datum, grid and zone indexes. It may also hold
 * a reference-counted custom grid and custom datum. The Get methods for these create an object on
 * demand and add a reference that the caller releases. The Set methods add a reference to the new
 * object before releasing the old one, and they switch the matching index to the custom value. The
 * private helpers hold Lambert and transverse Mercator series terms, and they unpack custom
 * objects into the raw gtEllipsoid, gtDatum and gtGrid structs.
 */
using System;

namespace GpsToolsNET
{

internal partial class gtDatumCalc : gtObject
{
    public double longitude;
    public double latitude;
    public double altitude;

    public double easting;
    public double northing;

    public short datumInx;
    public short gridInx;
    public short zoneNum;
    public short fixed_utm_zone;

    /// <summary>
    /// Set to -1 whenever the zone string cache is reset, next to m_zone_str being set to null.
    /// </summary>
    private short m_last_zone_num;

    private gtString m_zone_str;

    private gtCustomGrid m_custom_grid;
    private gtCustomDatum m_custom_datum;

    /// <summary>
    /// If any step throws before constructed is set, the finally block calls Destroy, so a
    /// half-built object is torn down.
    /// </summary>
    public gtDatumCalc()
    {
        bool constructed = false;
        try
        {
            altitude = 0.0D;
            latitude = 0.0D;
            longitude = 0.0D;
            datumInx = 1;

            northing = 0.0D;
            easting = 0.0D;

            gridInx = 0;
            zoneNum = 0;
            fixed_utm_zone = 0;

            m_zone_str = null;
            m_last_zone_num = -1;

            m_custom_datum = null;
            m_custom_grid = null;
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
    /// Copies the scalar fields and resets the zone string cache. It then gives this calc its own
    /// new custom grid and datum, built from the source's with their copy constructors. Each new
    /// object is built before the old one is released, so copying from this same instance still
    /// reads a live source.
    /// </summary>
    public void CopyData(gtDatumCalc p_datum_calc)
    {
        altitude = p_datum_calc.altitude;
        datumInx = p_datum_calc.datumInx;
        gridInx = p_datum_calc.gridInx;
        latitude = p_datum_calc.latitude;
        longitude = p_datum_calc.longitude;
        zoneNum = p_datum_calc.zoneNum;
        northing = p_datum_calc.northing;
        easting = p_datum_calc.easting;
        fixed_utm_zone = p_datum_calc.fixed_utm_zone;

        m_zone_str = null;
        m_last_zone_num = -1;

        gtCustomGrid new_custom_grid;
        gtCustomGrid src_custom_grid = p_datum_calc.m_custom_grid;
        if (src_custom_grid != null)
        {
            new_custom_grid = new gtCustomGrid(src_custom_grid);
        }
        else
        {
            new_custom_grid = null;
        }
        // ReleaseObject returns the remaining reference count; Destroy runs only when that count
        // reaches zero.
        if ((m_custom_grid != null) && (m_custom_grid.ReleaseObject() == 0))
            m_custom_grid.Destroy();
        m_custom_grid = new_custom_grid;

        gtCustomDatum new_custom_datum;
        gtCustomDatum src_custom_datum = p_datum_calc.m_custom_datum;
        if (src_custom_datum != null)
        {
            new_custom_datum = new gtCustomDatum(src_custom_datum);
        }
        else
        {
            new_custom_datum = null;
        }
        if ((m_custom_datum != null) && (m_custom_datum.ReleaseObject() == 0))
            m_custom_datum.Destroy();
        m_custom_datum = new_custom_datum;
    }

    /// <summary>
    /// Creates an empty custom grid when none exists, so this never returns null. The returned
    /// object carries an extra reference, which the caller must release (ReleaseObject, then
    /// Destroy at zero).
    /// </summary>
    public gtCustomGrid GetCustomGrid()
    {
        if (m_custom_grid == null) {
            m_custom_grid = new gtCustomGrid();
        }
        if (m_custom_grid != null) {
            m_custom_grid.AddReference();
        }
        return m_custom_grid;
    }

    /// <summary>
    /// Adding the reference to v before releasing the current grid keeps the count above zero when
    /// v is the grid already held, so it isn't destroyed and then stored.
    /// </summary>
    public void SetCustomGrid(gtCustomGrid v)
    {
        if (v != null) {
            v.AddReference();
        }

        if ((m_custom_grid != null) && (m_custom_grid.ReleaseObject() == 0))
        {
            if (m_custom_grid != null) {
                m_custom_grid.Destroy();
            }
            m_custom_grid = null;
        }

        m_custom_grid = v;
        gridInx = (short)Grid.CUSTOM_GRID;
    }

    /// <summary>
    /// Same scheme as GetCustomGrid: it creates an empty custom datum on first use, adds a
    /// reference for the caller and never returns null.
    /// </summary>
    public gtCustomDatum GetCustomDatum()
    {
        if (m_custom_datum == null) {
            m_custom_datum = new gtCustomDatum();
        }
        if (m_custom_datum != null) {
            m_custom_datum.AddReference();
        }
        return m_custom_datum;
    }

    public void SetCustomDatum(gtCustomDatum v)
    {
        if (v != null) {
            v.AddReference();
        }

        if ((m_custom_datum != null) && (m_custom_datum.ReleaseObject() == 0))
        {
            if (m_custom_datum != null) {
                m_custom_datum.Destroy();
            }
            m_custom_datum = null;
        }

        m_custom_datum = v;
        datumInx = (short)Datum.CUSTOM_DATUM;
    }

    /// <summary>
    /// Computes the Lambert conformal t term tan(π/4 − φ/2) / ((1 − e·sinφ)/(1 + e·sinφ))^(e/2),
    /// where e is the eccentricity, not its square. At φ = 0 the tangent is 1 and the ratio is 1,
    /// so t = 1.
    /// </summary>
    private double m_lambert_t(double lat, double e)
    {
        double tan_half = Math.Tan(((90.0D * Math.PI / 180.0D) - lat) * 0.5D);
        double sin_lat = Math.Sin(lat);

        return tan_half / Math.Pow((1.0D - sin_lat * e) / (sin_lat * e + 1.0D), e * 0.5D);
    }

    /// <summary>
    /// Meridian arc length series a·[(1 − e²/4 − 3e⁴/64 − 5e⁶/256)φ − (3e²/8 + 3e⁴/32 +
    /// 45e⁶/1024)sin2φ + (15e⁴/256 + 45e⁶/1024)sin4φ − (35e⁶/3072)sin6φ]. The constants 0.015625,
    /// 0.00390625, 0.0009765625, 0.03125 and 0.125 are 1/64, 1/256, 1/1024, 1/32 and 1/8. At φ = 0
    /// every term vanishes, giving 0.
    /// </summary>
    private double m_transverse_M(double lat, double e2, double a)
    {
        var e4 = e2 * e2;
        double e6 = e4 * e2;
        double sin_2lat = Math.Sin(lat * 2.0D);
        double sin_4lat = Math.Sin(lat * 4.0D);
        double e4_times_3 = e4 * 3.0D;
        double e6_term = e6 * 45.0D * 0.0009765625D;

        return ((1.0D - e2 * 0.25D - e4_times_3 * 0.015625D - e6 * 5.0D * 0.00390625D) * lat - (e2 * 3.0D * 0.125D + e4_times_3 * 0.03125D + e6_term) * sin_2lat + (e4 * 15.0D * 0.00390625D + e6_term) * sin_4lat - Math.Sin(lat * 6.0D) * (e6 * 35.0D / 3072.0D)) * a;
    }

    /// <summary>
    /// Computes m = cosφ / sqrt(1 − e²·sin²φ). At φ = 0 this is 1, and it falls to 0 at the poles.
    /// </summary>
    private double m_lambert_m(double lat, double e2)
    {
        double sin_lat = Math.Sin(lat);
        double cos_lat = Math.Cos(lat);

        return cos_lat / Math.Sqrt(1.0D - sin_lat * sin_lat * e2);
    }

    /// <summary>
    /// Fills the caller's raw structs from a custom datum, with rotations taken in radians through
    /// the Rads accessors. Both pointers must point to writable structs.
    /// </summary>
    private unsafe void m_from_custom_datum(gtCustomDatum custom_datum, gtEllipsoid* ellipsoid, gtDatum* datum)
    {
        var dx = custom_datum.GetDeltaX();
        var dy = custom_datum.GetDeltaY();
        var dz = custom_datum.GetDeltaZ();
        var rx = custom_datum.GetRotXRads();
        var ry = custom_datum.GetRotYRads();
        var rz = custom_datum.GetRotZRads();
        var ds = custom_datum.GetScaleFactor();
        var e2 = custom_datum.GetE2();
        var a = custom_datum.GetSemiMajorAxis();

        datum->dx = dx;
        datum->dy = dy;
        datum->dz = dz;
        datum->rx = rx;
        datum->ry = ry;
        datum->rz = rz;
        datum->ds = ds;
        ellipsoid->e2 = e2;
        ellipsoid->a = a;
    }

    private unsafe void m_from_custom_grid(gtCustomGrid custom_grid, gtGrid* grid)
    {
        var algorithm = (short)custom_grid.GetAlgorithm();
        var datum_inx = custom_grid.GetDatumInx();
        var false_easting = custom_grid.GetFalseEasting();
        var false_northing = custom_grid.GetFalseNorthing();
        var sp1 = custom_grid.GetLatitudeSP1Rads();
        var sp2 = custom_grid.GetLatitudeSP2Rads();
        var orig_lat = custom_grid.GetLatitudeOfOriginRads();
        var orig_long = custom_grid.GetLongitudeOfOriginRads();
        var scale = custom_grid.GetScaleFactor();

        // The grid struct holds the projection values in generic slots: ll_inx1 and ll_inx2 take
        // the two standard parallels, ll_inx3 and ll_inx4 take the origin latitude and longitude,
        // and ll_inx5 takes the scale factor, all angles in radians.
        grid->algorithm = algorithm;
        grid->datum_inx = datum_inx;
        grid->falseEasting = false_easting;
        grid->falseNorthing = false_northing;
        grid->ll_inx1 = sp1;
        grid->ll_inx2 = sp2;
        grid->ll_inx3 = orig_lat;
        grid->ll_inx4 = orig_long;
        grid->ll_inx5 = scale;
    }

    /// <summary>
    /// Suppresses the runtime finalizer before running OnFinalize, so the finalizer does not run
    /// for this object afterwards.
    /// </summary>
    public void DisposeDatumCalc()
    {
        System.GC.SuppressFinalize(this);
        OnFinalize();
    }
}

}
