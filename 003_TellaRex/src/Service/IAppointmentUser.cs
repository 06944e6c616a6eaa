/*
 * Adds to a user the status that user holds for one appointment.
 */
namespace TellaRex.Service
{
	public interface IAppointmentUser : IUser
	{
		#region Property

		IAppointmentStatus AppointmentStatus {get; set;}

		#endregion Property
	}
}
