/*
 * Defines an appointment's data (identity, start, duration, text fields, participants and a status
 * object) plus a way to set that status from a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TellaRex.Service
{
	public interface IAppointment
	{
		#region Property

		Guid Id {get; set;}
		DateTime DateTime {get; set;}
		int Duration {get; set;}
		string Subject {get; set;}
		string Place {get; set;}
		string Category {get; set;}
		IList<IAppointmentUser> Participants {get; set;}
		IAppointmentStatus MyAppointmentStatus {get;set;}
		Guid MyUserId {get;}

		#endregion Property
        
		void SetMyAppointmentStatus(string pAppointmetStatus); 
	}
}
