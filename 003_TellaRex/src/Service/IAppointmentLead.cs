using System;
namespace TellaRex.Service
{
    /// <summary>
    /// Represent of a lead of an appointment.
    /// </summary>
    public interface IAppointmentLead
    {
        /// <summary>
        /// Determines if a appointment is lead or not.
        /// </summary>
        bool IsLead { get; }

        /// <summary>
        /// Sets the lead information of the appointment.
        /// </summary>
        /// <param name="pLead">String representation of the lead.</param>
        void SetLead(string pLead);

        /// <summary>
        /// String representation of the lead.
        /// </summary>
        /// <returns></returns>
        string ToString();
    }
}
