using System;

namespace GpsToolsNET
{
    // Placeholder for gtEngine's missing members until issue #5 fills them; the issue #5 helper
    // takes this file over.
    partial class gtEngine
    {
        public void EventInterval(int interval, int event_type) { throw new NotImplementedException("issue #5"); }
    }
}
