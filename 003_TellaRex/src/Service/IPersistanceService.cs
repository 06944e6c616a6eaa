/*
 * Defines the storage operations the application relies on: adding, changing and deleting
 * appointments on behalf of the current user, and reading one day's appointments or all users
 * through factories the caller passes in. It also covers logging in by name, first name and
 * password, and connecting to, synchronizing with and disconnecting from a server.
 */
using System;
using System.Collections.Generic;
using TellaRex.Service;

namespace TellaRex.Service
{
	public interface IPersistanceService
	{
		void AddApointment(IAppointment pAppointment, IUser pCurrentUser);
		void DeleteAppointment(IAppointment pAppointment, IUser pCurrentUser);
		void ChangeAppointment(IAppointment pAppointment, IUser pCurrentUser);
		IList<IAppointment> GetAppointments(DateTime pDate, IUser pCurrentUser, IAppointmentFactory pAppointmentFactory, IAppointmentUserFactory pUserFactory);
		IList<IAppointmentUser> GetAllUsers(IAppointmentUserFactory pUserFactory);
		IUser Authorize(string pName, string pFirstName, string pPassword, IUserFactory pUserFactory);
		void Synchronize(bool pServerSync);
		void Disconnect(bool pServerSync);
		void Connect(string pServerName, string pServerUrl);
	}
}
