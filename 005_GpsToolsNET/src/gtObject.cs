// gtObject.cs

namespace GpsToolsNET {
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    partial class gtObject : gtError {
        protected bool m_disposed;
        private int m_refcnt;
        private int m_handle;
        /// <summary>
        /// One lock is shared by every gtObject, so all reference counts are serialised together;
        /// it is created with the class, before any counted call.
        /// </summary>
        private static gtCriticalSection m_cs = new gtCriticalSection();
        private static int m_last_handle;

        /// <summary>
        /// Creation holds the first reference, and every object gets its own handle (SetHandle
        /// may change it later).
        /// </summary>
        public gtObject() {
            m_disposed = false;
            m_refcnt = 1;
            m_handle = Interlocked.Increment(ref m_last_handle);
        }

        public virtual void Close() {}
        public void AddReference() {
            m_cs.Lock();
            m_refcnt++;
            m_cs.Unlock();
        }

        /// <summary>
        /// Returns the count left after release; a caller that gets 0 owns teardown and calls
        /// Destroy itself.
        /// </summary>
        public int ReleaseObject() {
            int ret;
            m_cs.Lock();
            // The lock is dropped around Close so that Close can call code that takes this same
            // lock; the count is still 1 while Close runs.
            if(m_refcnt == 1) {
                m_cs.Unlock();
                Close();
                m_cs.Lock();
            }
            // The decrement happens after Close, so a count of 1 always passes through Close
            // before it reaches 0.
            ret = --m_refcnt;
            m_cs.Unlock();
            return ret;
        }

        /// <summary>
        /// The null check is made without the lock, so this must be called once before threads
        /// share objects.
        /// </summary>
        public static void InitLock() {
            if(m_cs == null) {
                m_cs = new gtCriticalSection();
            }
        }

        public void EnterLock() {
            m_cs.Lock();
        }

        public void ExitLock() {
            m_cs.Unlock();
        }

        public static void StaticLock() {
            m_cs.Lock();
        }

        public static void StaticUnlock() {
            m_cs.Unlock();
        }

        public int GetHandle() {
            return m_handle;
        }

        public void SetHandle(int v) {
            m_handle = v;
        }

        /// <summary>
        /// Handles are compared, not references, so two objects with the same handle count as the
        /// same; a null argument gives false.
        /// </summary>
        [return : MarshalAs(UnmanagedType.U1)]
        public bool IsSame(gtObject obj) {
            return (obj != null) && (m_handle == obj.m_handle);
        }
        public virtual void Callback(gtObject caller, gtObject param) {}

        public void Destroy() {
            GC.SuppressFinalize(this);
            OnFinalize();
        }

        public void Dispose() {
            Destroy();
        }

        /// <summary>
        /// The destructor body: Close, then free the error text.
        /// </summary>
        protected override void OnFinalize() {
            Close();
            base.OnFinalize();
        }
    }
}
