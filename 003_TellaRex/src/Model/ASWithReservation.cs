/*
 * Supplies one shared status object for appointments held with reservation, shown as "With
 * Reservation" and coded as 2.
 */
using TellaRex.Service;

namespace TellaRex.Model
{
	public class ASWithReservation : AppointmentStatus
	{
		#region Singleton

		private static IAppointmentStatus cInstance = null;

		private ASWithReservation()
		{
		}

		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call.
		/// </summary>
		public static IAppointmentStatus GetInstance()
		{
			if(cInstance == null)
			{
				cInstance = new ASWithReservation();
			}
			return cInstance;
		}

		#endregion Singleton

		public override string ToString()
		{
			return "With Reservation";
		}

		public override int ToInt()
		{
			return 2;
		}
	}
}
