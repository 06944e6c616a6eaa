using System;
using System.Collections.Generic;
using TellaRex.Service;

namespace TellaRex.Model
{
	/// <summary>
	/// An appointment as seen by the user it was created for. That user starts as the only
	/// participant, so a new appointment is saved with its creator and shows in the creator's day.
	/// </summary>
	public class Appointment : IAppointment
	{
		private IAppointmentUser mMyAppointmentUser;

		public Appointment(IAppointmentUser pMyAppointmentUser)
		{
			mMyAppointmentUser = pMyAppointmentUser;
			Participants = new List<IAppointmentUser>();
			Participants.Add(pMyAppointmentUser);
		}

		#region Property

		public Guid Id {get; set;}
		public DateTime DateTime {get; set;}
		public int Duration {get; set;}
		public string Subject {get; set;} = "";
		public string Place {get; set;} = "";
		public string Category {get; set;} = "";
		public IList<IAppointmentUser> Participants {get; set;}

		/// <summary>
		/// The status of the participant whose Id is MyUserId. The storage layer replaces
		/// Participants with new objects, so the entry is looked up there first.
		/// </summary>
		public IAppointmentStatus MyAppointmentStatus
		{
			get
			{
				return GetMyParticipant().AppointmentStatus;
			}
			set
			{
				mMyAppointmentUser.AppointmentStatus = value;
				GetMyParticipant().AppointmentStatus = value;
			}
		}

		public Guid MyUserId
		{
			get
			{
				return mMyAppointmentUser.Id;
			}
		}

		#endregion Property

		/// <summary>
		/// Sets my status from its ToString text or its code written as digits.
		/// </summary>
		public void SetMyAppointmentStatus(string pAppointmetStatus)
		{
			MyAppointmentStatus = AppointmentStatus.Parse(pAppointmetStatus);
		}

		private IAppointmentUser GetMyParticipant()
		{
			foreach(IAppointmentUser lParticipant in Participants)
			{
				if(lParticipant.Id == MyUserId)
				{
					return lParticipant;
				}
			}
			return mMyAppointmentUser;
		}

		/// <summary>
		/// The day list's second column: the subject, followed by the place when there is one.
		/// </summary>
		public override string ToString()
		{
			return Place.Length > 0 ? Subject + " (" + Place + ")" : Subject;
		}
	}
}
