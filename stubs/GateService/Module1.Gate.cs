// Stand-in for the native client of the gate service (the "Simple interface" DLL: Simple_*,
// Error_*, and the licence call L_SetLicense), a separate program that is not part of this one.
// It answers as if the service were not installed: no client is made, every error query reports
// "not available", reads fail and calls do nothing. So gtNmeaSerial.Open and its autodetect go
// on to the serial ports.
using System;
using System.Runtime.InteropServices;

namespace GpsToolsNET
{
	partial class Module1
	{
		const short ERR_NOT_AVAILABLE = 1;

		/// <summary>
		/// One text for every error query; it lives as long as the program, as gtSimple does not
		/// free the texts it reads.
		/// </summary>
		static readonly IntPtr m_not_available = Marshal.StringToBSTR("The gate service is not available.");

		/// <summary>
		/// Makes a client and its error object; returns the client handle, 0 when the service is
		/// not there.
		/// </summary>
		public static int Simple_Create(ref int error_handle) { error_handle = 1; return 0; }
		public static void Simple_Open(int handle, string name) { }
		public static void Simple_Close(int handle) { }
		public static void Simple_StartGpsGate(int handle) { }
		public static void Simple_Write(int handle, string data) { }
		public static bool Simple_Read(int handle, int timeout, ref IntPtr data) { return false; }
		public static void L_SetLicense(string email, string key, int n) { }
		public static short Error_ErrNum(int handle) { return ERR_NOT_AVAILABLE; }
		public static void Error_ErrDesc(int handle, ref IntPtr desc) { desc = m_not_available; }
	}
}
