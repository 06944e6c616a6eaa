using System;
using TellaRex.Service;

namespace TellaRex.Model
{
    /// <summary>
    /// Represents if the appointment is lead or not.
    /// </summary>
    public class AppointmentLead : IAppointmentLead
    {
        /// <summary>
        /// These are the wire values: only an exact, case-sensitive "Y" means lead.
        /// </summary>
        protected const string ISNOTLEAD = "N";
        protected const string ISLEAD = "Y";
        private bool mIsLead;

        /// <summary>
        /// Constructor of AppointmentLead.
        /// </summary>
        public AppointmentLead()
        {
            // A new appointment is not lead until SetLead receives "Y".
            mIsLead = false;
        }

        /// <summary>
        /// Get a value which is lead or not.
        /// </summary>
        public bool IsLead
        {
            get
            {
                return mIsLead;
            }
        }
        /// <summary>   
        /// Sets the lead state from its string representation.
        /// </summary>
        /// <param name="pLead">String representation of the lead.</param>
        public void SetLead(string pLead)
        {
            // A null pLead throws NullReferenceException. Any value other than "Y", such as "y" or
            // "", clears the flag.
            if (pLead.Equals(ISLEAD))
            {
                mIsLead = true;
            }
            else
            {
                mIsLead = false;
            }

        }

        /// <summary>
        /// Transform the AppointmentLead type in a string.
        /// </summary>
        /// <returns>String representation of the AppointmentLead type.</returns>
        public override string ToString()
        {
            // The output is always "Y" or "N", so ToString and SetLead round-trip each other.
            if (this.IsLead)
            {
                return ISLEAD;
            }
            else
            {
                return ISNOTLEAD;
            }
        }
    }
}
