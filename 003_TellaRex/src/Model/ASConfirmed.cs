using TellaRex.Service;

namespace TellaRex.Model
{
	/// <summary>
	/// Status "confirmed", stored with the integer code 0. There is one shared instance, like
	/// ASWithReservation.
	/// </summary>
	public class ASConfirmed : AppointmentStatus
	{
		#region Singleton

		private static IAppointmentStatus cInstance = null;

		private ASConfirmed()
		{
		}

		public static IAppointmentStatus GetInstance()
		{
			if(cInstance == null)
			{
				cInstance = new ASConfirmed();
			}
			return cInstance;
		}

		#endregion Singleton

		public override string ToString()
		{
			return "Confirmed";
		}

		public override int ToInt()
		{
			return 0;
		}
	}
}
