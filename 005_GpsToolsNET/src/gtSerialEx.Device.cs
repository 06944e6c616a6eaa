using System;

namespace GpsToolsNET
{
	// Placeholder until issue #5 gives gtSerialEx its device half (Open, worker thread, port
	// settings); the issue #5 helper takes this file over.

	/// <summary>
	/// Win32 OVERLAPPED layout; m_init_overlapped zeroes the first four ints.
	/// </summary>
	internal struct OVERLAPPED
	{
		public int Internal;
		public int InternalHigh;
		public int Offset;
		public int OffsetHigh;
		public int hEvent;
	}

	partial class gtSerialEx
	{
		public void SetPort(int port) { throw new NotImplementedException("issue #5"); }
		public void Open() { throw new NotImplementedException("issue #5"); }
		private void m_init_dcb() { throw new NotImplementedException("issue #5"); }
		private void m_init_timeouts() { throw new NotImplementedException("issue #5"); }
		private void m_worker_thread() { throw new NotImplementedException("issue #5"); }
	}

	partial class Module1
	{
		public static void PurgeCommXP(int handle, int flags) { throw new NotImplementedException("issue #5"); }
	}
}
