using System;

namespace GpsToolsNET
{
    // Placeholder for the licence key until issue #5 fills it; the issue #5 helper takes this
    // file over.
    internal partial class gtLicense
    {
        public bool LicenseKey(gtString key) { throw new NotImplementedException("issue #5"); }
    }

    public partial class License
    {
        public string LicenseKey { set { throw new NotImplementedException("issue #5"); } }
    }
}
