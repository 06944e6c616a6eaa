/*
 * Exception type carrying only a message, derived from ApplicationException.
 */
using System;

namespace TellaRex.Extension
{
    public class LocationException : ApplicationException
    {
        public LocationException(string pMessage) : base(pMessage) { }
    }
}
