using System;

namespace GpsToolsNET
{

// Placeholder for gtPosition's second half until issue #4 fills it; the issue #4 helper takes
// this file over.
internal partial class gtPosition
{
    public void GetLatitudeDMS(ref short d, ref short m, ref double s, ref gtString hemi) { throw new NotImplementedException("issue #4"); }
    public void GetLongitudeDMS(ref short d, ref short m, ref double s, ref gtString hemi) { throw new NotImplementedException("issue #4"); }
    public gtString GetLatitudeString(short frm) { throw new NotImplementedException("issue #4"); }
    public gtString GetLongitudeString(short frm) { throw new NotImplementedException("issue #4"); }
    public double GetAltitude(short frm) { throw new NotImplementedException("issue #4"); }
    public void SetAltitude(double alt, short frm) { throw new NotImplementedException("issue #4"); }
    public void SetLatitudeRads(double v) { throw new NotImplementedException("issue #4"); }
    public void SetLatitudeDMS(double degrees, double minutes, double seconds, gtString hemi) { throw new NotImplementedException("issue #4"); }
    public void SetDatum(short datum_inx) { throw new NotImplementedException("issue #4"); }
    public void SetGrid(short grid_inx) { throw new NotImplementedException("issue #4"); }
    public void SetZoneStr(gtString zone) { throw new NotImplementedException("issue #4"); }
    public void SetCustomDatum(gtCustomDatum v) { throw new NotImplementedException("issue #4"); }
    public void SetCustomGrid(gtCustomGrid v) { throw new NotImplementedException("issue #4"); }
    public double Distance(gtPosition pos, int method) { throw new NotImplementedException("issue #4"); }
    public double BearingDeg(gtPosition pos, int method) { throw new NotImplementedException("issue #4"); }
    public void MoveDeg(double distance, double bearing, int method) { throw new NotImplementedException("issue #4"); }
}

}
