/*
 * Builds a new Appointment bound to the given appointment user each time an appointment object is
 * requested.
 */
using TellaRex.Service;

namespace TellaRex.Model
{
	internal class AppointmentFactory : IAppointmentFactory
	{
		public AppointmentFactory()
		{
		}

		#region IAppointmentFactory Members

		public IAppointment CreateInstance(IAppointmentUser pMyAppointmentUser)
		{
			return new Appointment(pMyAppointmentUser);
		}
		#endregion
	}
}
