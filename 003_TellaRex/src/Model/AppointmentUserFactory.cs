using TellaRex.Service;

namespace TellaRex.Model
{
	/// <summary>
	/// Hands out empty AppointmentUser objects for the storage layer to fill.
	/// </summary>
	internal class AppointmentUserFactory : IAppointmentUserFactory
	{
		#region IAppointmentUserFactory Members

		public IAppointmentUser CreateInstance()
		{
			return new AppointmentUser();
		}

		#endregion
	}
}
