// gtCriticalSection.cs

namespace GpsToolsNET {
    using System;
    using System.Threading;

    partial class gtCriticalSection {
        public gtCriticalSection() {}
        /// <summary>
        /// Monitor is re-entrant, so the same thread may call Lock again; each Lock needs its own
        /// Unlock.
        /// </summary>
        public void Lock() {
            Monitor.Enter(this);
        }
        public void Unlock() {
            Monitor.Exit(this);
        }
        /// <summary>
        /// GC.SuppressFinalize runs first, so OnFinalize cleanup is not repeated by the finalizer.
        /// </summary>
        public void Destroy() {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
        /// <summary>
        /// Nothing is held beyond the Monitor, so there is nothing to free.
        /// </summary>
        private void OnFinalize() {}
    }
}
