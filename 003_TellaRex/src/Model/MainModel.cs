using System;
using System.Collections.Generic;
using TellaRex.Service;
using TellaRex.Storage;

namespace TellaRex.Model
{
	/// <summary>
	/// The form's model: the signed-in user, the chosen day with its appointments, and all users.
	/// Every change reloads the day's list, because the form refreshes nothing itself. The day is
	/// kept across logout and login, like the form's date picker.
	/// </summary>
	internal class MainModel
	{
		private IPersistanceService mPersistance = new MainStorage();
		private IAppointmentFactory mAppointmentFactory = new AppointmentFactory();
		private IAppointmentUserFactory mAppointmentUserFactory = new AppointmentUserFactory();
		private IUserFactory mUserFactory = new UserFactory();

		private IUser mCurrentUser = null;
		private DateTime mCurrentDate = DateTime.Today;
		private IList<IAppointment> mAppointments = new List<IAppointment>();
		private IList<IAppointmentUser> mAppointmentUsers = new List<IAppointmentUser>();

		#region Property

		/// <summary>
		/// The current user's appointments on the current day; empty while signed out.
		/// </summary>
		public IList<IAppointment> Appointments
		{
			get
			{
				return mAppointments;
			}
		}

		public IList<IAppointmentUser> AppointmentUsers
		{
			get
			{
				return mAppointmentUsers;
			}
		}

		#endregion Property

		#region Session

		/// <summary>
		/// Sets the server, synchronises (the first sync creates the local database) and checks
		/// the user. Failures come as DbException.
		/// </summary>
		public void Login(string pName, string pFirstName, string pPassword, string pServerName, string pServerUrl, bool pServerSync)
		{
			mPersistance.Connect(pServerName, pServerUrl);
			mPersistance.Synchronize(pServerSync);
			mCurrentUser = mPersistance.Authorize(pName, pFirstName, pPassword, mUserFactory);
		}

		public void Logout(bool pServerSync)
		{
			mPersistance.Disconnect(pServerSync);

			mCurrentUser = null;
			mAppointments = new List<IAppointment>();
			mAppointmentUsers = new List<IAppointmentUser>();
		}

		public void Synchronize(bool pServerSync)
		{
			mPersistance.Synchronize(pServerSync);
		}

		#endregion Session

		#region Lists

		public void RefreshListAppointments()
		{
			GetAppointments(mCurrentDate);
		}

		public void RefreshListUsers()
		{
			if(mCurrentUser != null)
			{
				mAppointmentUsers = mPersistance.GetAllUsers(mAppointmentUserFactory);
			}
		}

		/// <summary>
		/// Makes the given day the current one and loads its appointments.
		/// </summary>
		public IList<IAppointment> GetAppointments(DateTime pDate)
		{
			mCurrentDate = pDate.Date;

			if(mCurrentUser != null)
			{
				mAppointments = mPersistance.GetAppointments(mCurrentDate, mCurrentUser, mAppointmentFactory, mAppointmentUserFactory);
			}
			return mAppointments;
		}

		#endregion Lists

		#region Appointment

		/// <summary>
		/// A new appointment on the current day at the next full hour, one hour long, with the
		/// current user as its only participant.
		/// </summary>
		public IAppointment GetNewAppointment()
		{
			IAppointment lAppointment = mAppointmentFactory.CreateInstance(new AppointmentUser(mCurrentUser));

			lAppointment.Id = Guid.NewGuid();
			lAppointment.DateTime = mCurrentDate.AddHours(Math.Min(DateTime.Now.Hour + 1, 23));
			lAppointment.Duration = 60;

			return lAppointment;
		}

		public void AddAppointment(IAppointment pAppointment)
		{
			mPersistance.AddApointment(pAppointment, mCurrentUser);
			RefreshListAppointments();
		}

		public void DeleteAppointment(IAppointment pAppointment)
		{
			mPersistance.DeleteAppointment(pAppointment, mCurrentUser);
			RefreshListAppointments();
		}

		public void ChangeAppointment(IAppointment pAppointment)
		{
			mPersistance.ChangeAppointment(pAppointment, mCurrentUser);
			RefreshListAppointments();
		}

		#endregion Appointment
	}
}
