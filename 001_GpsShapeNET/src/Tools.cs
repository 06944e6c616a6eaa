/*
 * Copies a native BSTR into a managed string and then frees the native memory.
 */
using System;

namespace GpsShapeNET
{
    internal class Tools
    {
        internal Tools()
        {
        }

        internal static string BstrToString(IntPtr bz)
        {
            string result = (bz != System.IntPtr.Zero) ? System.Runtime.InteropServices.Marshal.PtrToStringUni(bz) : null;
            // Freeing happens only after the copy, and a zero pointer gives null with nothing
            // freed.
            if (bz != System.IntPtr.Zero)
            {
                SysFreeString(bz);
            }
            return result;
        }

        [System.Runtime.InteropServices.DllImport("oleaut32.dll")]
        private static extern int SysFreeString(IntPtr bstr);
    }
}
