using System;
using TellaRex.Service;

namespace TellaRex.Model
{
	/// <summary>
	/// Base of the status singletons. The Is* properties follow from the stored code: 0 confirmed,
	/// 1 cancelled, 2 with reservation.
	/// </summary>
	public abstract class AppointmentStatus : IAppointmentStatus
	{
		protected AppointmentStatus()
		{
		}

		public bool IsConfirmed
		{
			get
			{
				return ToInt() == 0;
			}
		}

		public bool IsCancelled
		{
			get
			{
				return ToInt() == 1;
			}
		}

		public bool IsWithReservation
		{
			get
			{
				return ToInt() == 2;
			}
		}

		public abstract int ToInt();

		/// <summary>
		/// Returns the status stored with the given code.
		/// </summary>
		public static IAppointmentStatus FromInt(int pCode)
		{
			switch(pCode)
			{
				case 0:
					return ASConfirmed.GetInstance();
				case 1:
					return ASCancelled.GetInstance();
				case 2:
					return ASWithReservation.GetInstance();
				default:
					throw new ArgumentException("Unknown appointment status code " + pCode + "!");
			}
		}

		/// <summary>
		/// Accepts a status's ToString text or its code written as digits.
		/// </summary>
		public static IAppointmentStatus Parse(string pStatus)
		{
			for(int lCode = 0; lCode <= 2; lCode++)
			{
				IAppointmentStatus lStatus = FromInt(lCode);
				if(lStatus.ToString() == pStatus || lCode.ToString() == pStatus)
				{
					return lStatus;
				}
			}
			throw new ArgumentException("Unknown appointment status " + pStatus + "!");
		}
	}
}
