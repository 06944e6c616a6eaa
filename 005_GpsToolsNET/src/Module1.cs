// Module1.cs

namespace GpsToolsNET {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The one unmanaged heap of the library: every @new is paired with a delete here.
    /// </summary>
    partial class Module1 {
        public static unsafe void* @new(uint size) {
            return (void*)Marshal.AllocHGlobal((int)size);
        }
        /// <summary>
        /// A null pointer is ignored.
        /// </summary>
        public static unsafe void delete(void* p) {
            if(p != null) {
                Marshal.FreeHGlobal((IntPtr)p);
            }
        }
    }
}
