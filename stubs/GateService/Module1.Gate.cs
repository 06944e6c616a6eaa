// Stand-in for the native client of the gate service (the "Simple interface" DLL: Simple_*,
// Error_*) and for the gate service licence call, which are not part of this program.
// Placeholder until issue #5 fills it; the issue #5 helper takes this file over.
using System;

namespace GpsToolsNET
{
	partial class Module1
	{
		public static void Simple_Open(int handle, string name) { throw new NotImplementedException("issue #5"); }
		public static void Simple_Close(int handle) { throw new NotImplementedException("issue #5"); }
		public static void Simple_StartGpsGate(int handle) { throw new NotImplementedException("issue #5"); }
		public static void Simple_Write(int handle, string data) { throw new NotImplementedException("issue #5"); }
		public static bool Simple_Read(int handle, int timeout, ref IntPtr data) { throw new NotImplementedException("issue #5"); }
		public static short Error_ErrNum(int handle) { throw new NotImplementedException("issue #5"); }
		public static void Error_ErrDesc(int handle, ref IntPtr desc) { throw new NotImplementedException("issue #5"); }
	}

	internal partial class gtL
	{
		public void SetLicense(gtString email, gtString key, int n) { throw new NotImplementedException("issue #5"); }
	}
}
