using System;
using TellaRex.Service;

namespace TellaRex.Model
{
	/// <summary>
	/// A user as stored in TELROMEX_USER. InDate and OutDate stay DateTime.MinValue when the
	/// database holds NULL; the strings start empty, never null.
	/// </summary>
	public class User : IUser
	{
		#region Property

		public Guid Id {get; set;}
		public string Name {get; set;} = "";
		public string FirstName {get; set;} = "";
		public DateTime InDate {get; set;}
		public DateTime OutDate {get; set;}
		public string Password {get; set;} = "";

		#endregion Property

		/// <summary>
		/// Compares the entered password with the stored one, case-sensitively.
		/// </summary>
		public bool CheckPassword(string pPassword)
		{
			return Password == pPassword;
		}

		public override string ToString()
		{
			return FirstName + " " + Name;
		}
	}
}
