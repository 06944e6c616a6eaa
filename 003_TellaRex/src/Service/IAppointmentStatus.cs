/*
 * Describes an appointment status by three yes/no flags and an integer code.
 */
namespace TellaRex.Service
{
	public interface IAppointmentStatus
	{
		bool IsConfirmed
		{
			get;
		}

		bool IsCancelled
		{
			get;
		}

		bool IsWithReservation
		{
			get;
		}

		int ToInt();
	}
}
