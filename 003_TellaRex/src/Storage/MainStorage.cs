using System;
using System.Collections.Generic;
using TellaRex.Service;
using TellaRex.Extension;
using TellaRex.Model;

namespace TellaRex.Storage
{
	/// <summary>
	/// IPersistanceService over MainStorageSql. Each call opens the local database again if a
	/// failure closed it, runs the appointment and participant writes in one transaction and
	/// commits, and turns every failure into DbException.
	/// </summary>
	internal class MainStorage : IPersistanceService
	{
		private MainStorageSql mSql = new MainStorageSql();
		private IAppointmentUserFactory mAppointmentUserFactory = new AppointmentUserFactory();

		#region IPersistanceService Members

		public void AddApointment(IAppointment pAppointment, IUser pCurrentUser)
		{
			Write("Error while writing new appointment to database!", () =>
			{
				mSql.InsertApointment(pAppointment, pCurrentUser);
				mSql.InsertAppointmentUsers(pAppointment, pCurrentUser);
			});
		}

		public void DeleteAppointment(IAppointment pAppointment, IUser pCurrentUser)
		{
			Write("Error while deleting appointment from database!", () =>
			{
				// Participant rows first, then the appointment they point at.
				mSql.DeleteAppointmentUsers(pAppointment);
				mSql.DeleteAppointment(pAppointment, pCurrentUser);
			});
		}

		public void ChangeAppointment(IAppointment pAppointment, IUser pCurrentUser)
		{
			Write("Error while changing appointment in database!", () =>
			{
				mSql.UpdateAppointment(pAppointment, pCurrentUser);

				// The stored participants are replaced by the given ones, so users taken out
				// of the list lose their rows too.
				List<IAppointment> lStored = new List<IAppointment>();
				lStored.Add(new Appointment(new AppointmentUser(pCurrentUser)));
				lStored[0].Id = pAppointment.Id;
				mSql.SelectAppointmentsUsers(lStored, mAppointmentUserFactory);
				mSql.DeleteAppointmentUsers(lStored[0]);
				mSql.InsertAppointmentUsers(pAppointment, pCurrentUser);
			});
		}

		public IList<IAppointment> GetAppointments(DateTime pDate, IUser pCurrentUser, IAppointmentFactory pAppointmentFactory, IAppointmentUserFactory pUserFactory)
		{
			IList<IAppointment> lAppointments = new List<IAppointment>();

			Read("Error while reading appointments!", () =>
			{
				mSql.SelectAppointments(pDate, pCurrentUser, lAppointments, pAppointmentFactory);
				mSql.SelectAppointmentsUsers(lAppointments, pUserFactory);
			});
			return lAppointments;
		}

		public IList<IAppointmentUser> GetAllUsers(IAppointmentUserFactory pUserFactory)
		{
			IList<IAppointmentUser> lUsers = null;

			Read("Error while reading users!", () => lUsers = mSql.SelectAllUsers(pUserFactory));
			return lUsers;
		}

		public IUser Authorize(string pName, string pFirstName, string pPassword, IUserFactory pUserFactory)
		{
			IUser lUser = null;

			Read("Error while reading users!", () => lUser = mSql.Authorize(pName, pFirstName, pPassword, pUserFactory));
			return lUser;
		}

		public void Synchronize(bool pServerSync)
		{
			Run("Error while synchronizing!", () => mSql.Synchronize(pServerSync));
		}

		public void Disconnect(bool pServerSync)
		{
			Run("Error while disconnecting!", () => mSql.Disconnect(pServerSync));
		}

		/// <summary>
		/// Sets the replication target only; the local database may not exist before the first
		/// synchronisation, so nothing is opened here.
		/// </summary>
		public void Connect(string pServerName, string pServerUrl)
		{
			Run("Error while connecting!", () => mSql.Connect(pServerName, pServerUrl));
		}

		#endregion

		#region Helpers

		private void Read(string pError, Action pWork)
		{
			Run(pError, () =>
			{
				mSql.Open();
				pWork();
			});
		}

		private void Write(string pError, Action pWork)
		{
			Run(pError, () =>
			{
				mSql.Open();
				mSql.BeginTransaction();
				pWork();
				mSql.Commit();
			});
		}

		/// <summary>
		/// MainStorageSql has already rolled back and closed before its DbException; any other
		/// failure is undone here and turned into a DbException.
		/// </summary>
		private void Run(string pError, Action pWork)
		{
			try
			{
				pWork();
			}
			catch(DbException)
			{
				throw;
			}
			catch(Exception e)
			{
				mSql.Rollback();
				mSql.Close();
				throw new DbException(pError + "\n\rError: " + e.Message, e);
			}
		}

		#endregion Helpers
	}
}
