using System.IO;

namespace GpsShapeNET
{
	/// <summary>
	/// The Win32 file calls gtFile was written against, carried out on a FileStream so that they
	/// also run on Mono. The handle is the FileStream itself.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// Returns the new position; as in Win32, only the low 32 bits of the distance are used.
		/// </summary>
		public static int SetFilePointer(FileStream handle, int distance, int distanceHigh, int moveMethod)
		{
			return (int)handle.Seek(distance, (SeekOrigin)moveMethod);
		}

		public static void FlushFileBuffers(FileStream handle)
		{
			handle.Flush();
		}

		public static void CloseHandleXP(FileStream handle)
		{
			handle.Dispose();
		}
	}
}
