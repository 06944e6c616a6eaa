/*
 * Holds a native port handle, with 0 meaning closed, and offers static checks for baud rates and
 * port numbers.
 */
using System;

using System.Windows.Forms;
namespace GpsToolsNET
{
	partial class gtSerial : gtObject
	{
		private int m_port_handle;

		public gtSerial()
		{
			try
			{

				m_port_handle = 0;
			}
			catch
			{
				// Construction failed: Destroy() runs before the exception is rethrown to the caller.
				Destroy();
				throw;
			}
		}
		// class functions:
		public override void Close() 
		{
			// The handle is closed and zeroed only when nonzero, so calling Close twice is
			// harmless.
			m_clear_err();
			int h = m_port_handle;
			if (h != 0)
			{
				Module1.CloseHandleXP(h);
				m_port_handle = 0;
			}
		}
		public bool IsOpened()
		{
			return (m_port_handle != 0);
		}
		// static functions:
		public static gtString PortName(int number)
		{
			return PortName(number, false);
		}
		/// <summary>
		/// 0 is accepted along with the listed rates; for example 4800 gives true and 5000 gives
		/// false.
		/// </summary>
		public static bool ValidBaudRate(int baudrate)
		{
			switch (baudrate)
			{
				case 0:
				case 110:
				case 300:
				case 600:
				case 1200:
				case 2400:
				case 4800:
				case 9600:
				case 14400:
				case 19200:
				case 38400:
				case 56000:
				case 57600:
				case 115200:
				case 128000:
				case 256000:
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Accepts 1 through 256 inclusive; 0 and 257 are rejected.
		/// </summary>
		public static bool ValidPort(int port)
		{
			return ((port >= 1) && (port <= 256));
		}
		public static gtLinkedList GetPorts()
		{
			return GetPorts(true);
		}

		#region IDisposable Members

		public void Dispose()
		{
			System.GC.SuppressFinalize(this);
			OnFinalize();
		}

		#endregion
	}
}
