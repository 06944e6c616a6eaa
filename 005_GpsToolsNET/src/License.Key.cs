using System;
using System.Runtime.InteropServices;

namespace GpsToolsNET
{
    internal partial class gtLicense
    {
        private const short ERR_LICENSE = 20001;

        /// <summary>
        /// With a key, checks it and keeps the outcome for every later call; with null, answers
        /// from the kept outcome. The key format is not part of this code, so no key is accepted.
        /// Without a valid licence the licence error is set.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LicenseKey(gtString key)
        {
            m_clear_err();
            if (key != null)
                m_license_key_valid = false;
            if (m_license_key_valid == false)
            {
                gtString desc = new gtString("No valid licence key.");
                m_set_err(ERR_LICENSE, desc.CharString());
                if (desc.ReleaseObject() == 0)
                    desc.Destroy();
            }
            return m_license_key_valid;
        }
    }

    public partial class License
    {
        /// <summary>
        /// Hands the key to the licence check. A refused key throws nothing here: the engine
        /// reports the licence error when the port is enabled.
        /// </summary>
        public string LicenseKey
        {
            set
            {
                gtString a;
                if (value != null)
                {
                    a = new gtString(value);
                }
                else
                {
                    a = null;
                }
                m_pLicense.LicenseKey(a);
                if (a != null && a.ReleaseObject() == 0)
                    a.Destroy();
            }
        }
    }
}
