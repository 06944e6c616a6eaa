using TellaRex.Service;

namespace TellaRex.Model
{
	/// <summary>
	/// Status "cancelled", stored with the integer code 1. There is one shared instance, like
	/// ASWithReservation.
	/// </summary>
	public class ASCancelled : AppointmentStatus
	{
		#region Singleton

		private static IAppointmentStatus cInstance = null;

		private ASCancelled()
		{
		}

		public static IAppointmentStatus GetInstance()
		{
			if(cInstance == null)
			{
				cInstance = new ASCancelled();
			}
			return cInstance;
		}

		#endregion Singleton

		public override string ToString()
		{
			return "Cancelled";
		}

		public override int ToInt()
		{
			return 1;
		}
	}
}
