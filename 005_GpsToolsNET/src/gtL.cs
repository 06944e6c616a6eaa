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
