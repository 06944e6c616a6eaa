using System;

namespace TellaRex.Extension
{
    /// <summary>
    /// Raised for storage and replication failures; the message tells the user what went wrong.
    /// </summary>
    public class DbException : ApplicationException
    {
        public DbException(string pMessage) : base(pMessage) { }

        public DbException(string pMessage, Exception pInnerException) : base(pMessage, pInnerException) { }
    }
}
