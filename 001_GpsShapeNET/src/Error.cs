/*
 * Checks the error state of a native handle and throws a managed exception when the native library
 * reports a nonzero error number. The description comes back as a BSTR pointer, which
 * Tools.BstrToString copies and frees, giving messages such as "[3] text".
 */
using System;
using System.Runtime.InteropServices;

namespace GpsShapeNET
{
    internal class Error
    {
        [DllImport("GpsLibCE")]
        private static extern Int16 Error_ErrNum(int handle);

        [DllImport("GpsLibCE")]
        private static extern Int16 Error_ErrDesc(int handle, ref IntPtr msg);

        [DllImport("oleaut32.dll")]
        private static extern int SysFreeString(IntPtr bstr);

        internal Error(int handle)
        {
            m_error_handle = handle;
        }


        internal void m_check_err()
        {
            Int16 err = Error_ErrNum(m_error_handle);
            // Zero means success, so no description is fetched.
            if (err != 0)
            {
                IntPtr bmsg = new IntPtr(0);
                Error_ErrDesc(m_error_handle, ref bmsg);
                string msg = GpsShapeNET.Tools.BstrToString(bmsg);
                throw (new Exception("[" + err.ToString() + "] " + msg));
            }
        }
        private int m_error_handle;

    }
}
