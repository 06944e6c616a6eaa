using System;

namespace GpsToolsNET
{
	internal partial class gtL : gtObject
	{
		/// <summary>
		/// The handle fields are not used by any code in this class.
		/// </summary>
		private int m_l_handle;
		
		private int m_error_handle;

		/// <summary>
		/// Hands the gate service licence to the service; n is passed through unchanged.
		/// </summary>
		public void SetLicense(gtString email, gtString key, int n)
		{
			m_clear_err();
			Module1.L_SetLicense(email.TString(), key.TString(), n);
		}

		/// <summary>
		/// This suppresses finalization before closing, so the object is not finalized again after
		/// an explicit release.
		/// </summary>
		public void gtL_release()
		{
			GC.SuppressFinalize(this);
			this.Close();
		}
	}
}
