using System;

namespace GpsToolsNET
{

// Placeholder for gtDatumCalc's maths until issue #4 fills it; the issue #4 helper takes this
// file over.
internal partial class gtDatumCalc
{
    public void CalcGrid() { throw new NotImplementedException("issue #4"); }
    public void CalcLongLat() { throw new NotImplementedException("issue #4"); }
    public gtString GetZoneStr() { throw new NotImplementedException("issue #4"); }
}

}
