using TellaRex.Service;

namespace TellaRex.Model
{
	/// <summary>
	/// A user as a participant of one appointment. The status starts as confirmed, so every
	/// participant has a code to store.
	/// </summary>
	public class AppointmentUser : User, IAppointmentUser
	{
		public AppointmentUser()
		{
		}

		/// <summary>
		/// Copies the user's data; the status starts as confirmed.
		/// </summary>
		public AppointmentUser(IUser pUser)
		{
			Id = pUser.Id;
			Name = pUser.Name;
			FirstName = pUser.FirstName;
			Password = pUser.Password;
			InDate = pUser.InDate;
			OutDate = pUser.OutDate;
		}

		#region Property

		public IAppointmentStatus AppointmentStatus {get; set;} = ASConfirmed.GetInstance();

		#endregion Property
	}
}
