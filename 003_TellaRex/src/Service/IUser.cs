/*
 * Describes a user's identity, names, entry and exit dates and password, with a method that tests
 * a supplied password.
 */
using System;

namespace TellaRex.Service
{
	public interface IUser
	{
		#region Property

		Guid Id {get; set;}
		string Name {get; set;}
		string FirstName {get; set;}
		DateTime InDate {get; set;}
		DateTime OutDate {get; set;}
		string Password {get; set;}

		#endregion Property

		bool CheckPassword(string pPassword);
	}
}
