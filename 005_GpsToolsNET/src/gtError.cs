// gtError.cs

namespace GpsToolsNET {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// One error number and one error text per object; 0 means no error. The text is a
    /// zero-terminated byte copy on the unmanaged heap (Marshal.AllocHGlobal) that this object
    /// owns and frees.
    /// </summary>
    unsafe class gtError {
        protected short m_err_num;
        protected void* m_err_desc;

        public gtError() {
            m_err_num = 0;
            m_err_desc = null;
        }
        public void m_clear_err() {
            m_err_num = 0;
            if(m_err_desc != null) {
                Marshal.FreeHGlobal((IntPtr)m_err_desc);
                m_err_desc = null;
            }
        }
        /// <summary>
        /// Keeps its own copy of desc, so the caller may free its text afterwards.
        /// </summary>
        public void m_set_err(short num, SByte* desc) {
            m_clear_err();
            m_err_num = num;
            if(desc != null) {
                int len = 0;
                while(desc[len] != 0) {
                    len++;
                }
                SByte* copy = (SByte*)Marshal.AllocHGlobal(len + 1);
                for(int i = 0; i <= len; i++) {
                    copy[i] = desc[i];
                }
                m_err_desc = copy;
            }
        }
        /// <summary>
        /// Takes over src's error (number and a copy of its text) and returns the number.
        /// </summary>
        public int m_copy_err(gtError src) {
            if(src != this) {
                m_set_err(src.m_err_num, (SByte*)src.m_err_desc);
            }
            return m_err_num;
        }
        public short GetErrNum() {
            return m_err_num;
        }
        /// <summary>
        /// Null when there is no text; the text belongs to this object.
        /// </summary>
        public SByte* GetErrDesc() {
            return (SByte*)m_err_desc;
        }
        protected virtual void OnFinalize() {
            m_clear_err();
        }
    }
}
