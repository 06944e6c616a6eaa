using TellaRex.Service;

namespace TellaRex.Model
{
	/// <summary>
	/// Hands out empty User objects for the login lookup.
	/// </summary>
	internal class UserFactory : IUserFactory
	{
		#region IUserFactory Members

		public IUser CreateInstance()
		{
			return new User();
		}

		#endregion
	}
}
