/*
 * Wraps one RegistryKey in a gtObject so the key's lifetime follows the library's reference and
 * destroy calls. Close closes the held key, Detach hands it out and forgets it, and Attach closes
 * the current key before taking a new one. Each overload that takes an sbyte* name builds a
 * temporary gtString, forwards to the gtString overload and then releases that string, destroying
 * it when ReleaseObject returns 0.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace GpsToolsNET
{
    internal partial class gtRegKey : gtObject
    {
        private RegistryKey m_hkey;
        public gtRegKey(RegistryKey hkey)
        {
            // This is set only after the last step, so the finally block destroys a half-built
            // object whenever anything in the try throws.
            bool a = false;
            try
            {
                m_hkey = hkey;
                a = true;
            }
            finally
            {
                if (!a)
                {
                    DestroyObject();
                }
            }
        }
        public override void Close()
        {
            m_clear_err();
            RegistryKey px;
            px = m_hkey;
            // Close does not reset m_hkey, so the field still holds the closed key until Attach or
            // Detach replaces it. A null key is skipped.
            if (px != null)
            {
                px.Close();
            }
        }
        public RegistryKey Detach()
        {
            RegistryKey px;
            px = m_hkey;
            // After this the caller owns the key, and a later Close finds null and leaves the key
            // open.
            m_hkey = null;
            return px;
        }
        public void Attach(RegistryKey hkey)
        {
            // Closing first means Attach always drops the key held before. Attaching the same key
            // object again would close it before it is stored.
            Close();
            m_hkey = hkey;
        }
        public unsafe gtRegKey CreateSubKey(sbyte* key_name)
        {
            gtString a;
            gtRegKey result;
            a = new gtString(key_name);
            result = CreateSubKey(a);
            if (a != null)
            {
                // The temporary name is destroyed only when ReleaseObject reports no reference
                // left, and every sbyte* overload here follows this pattern.
                if (a.ReleaseObject() == 0)
                {
                    a.DestroyString();
                }
            }
            return result;
        }
        public unsafe void DeleteSubKey(sbyte* key_name)
        {
            gtString a;
            a = new gtString(key_name);
            DeleteSubKey(a);
            if (a != null)
            {
                if (a.ReleaseObject() == 0)
                {
                    a.DestroyString();
                }
            }
        }
        public unsafe void DeleteSubKeyTree(sbyte* key_name)
        {
            gtString a;
            a = new gtString(key_name);
            DeleteSubKey(a);
            if (a != null)
            {
                if (a.ReleaseObject() == 0)
                {
                    a.DestroyString();
                }
            }
        }
        public unsafe void DeleteValue(sbyte* value_name)
        {
            gtString a;
            a = new gtString(value_name);
            DeleteValue(a);
            if (a != null)
            {
                if (a.ReleaseObject() == 0)
                {
                    a.DestroyString();
                }
            }
        }
        public unsafe gtVariant GetValue(sbyte* value_name)
        {
            gtString a;
            gtVariant result;
            a = new gtString(value_name);
            result = GetValue(a);
            if (a != null)
            {
                if (a.ReleaseObject() == 0)
                {
                    a.DestroyString();
                }
            }
            return result;
        }
        public gtRegKey OpenSubKey(gtString key_name)
        {
            gtRegKey result;
            // Without the flag, the key is opened with read_only set to false.
            result = OpenSubKey(key_name, false);
            return result;
        }
        public unsafe gtRegKey OpenSubKey(sbyte* key_name, [MarshalAs(UnmanagedType.U1)] bool read_only)
        {
            gtString a;
            gtRegKey result;
            a = new gtString(key_name);
            result = OpenSubKey(a, read_only);
            if (a != null)
            {
                if (a.ReleaseObject() == 0)
                {
                    a.DestroyString();
                }
            }
            return result;
        }
        public unsafe gtRegKey OpenSubKey(sbyte* key_name)
        {
            gtString a;
            gtRegKey result;
            a = new gtString(key_name);
            result = OpenSubKey(a, false);
            if (a != null)
            {
                if (a.ReleaseObject() == 0)
                {
                    a.DestroyString();
                }
            }
            return result;
        }
        public void CopyKey(gtRegKey src_key)
        {
            CopyKey(src_key, false);
        }
        public void DestroyRegKey()
        {
            // Finalization is suppressed first so the finalizer does not run the same cleanup a
            // second time after OnFinalize has done it.
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
