using System;

namespace TellaRex.Extension
{
    /// <summary>
    /// Raised when a user is unknown or the password does not match; carries only a message.
    /// </summary>
    public class LoginException : ApplicationException
    {
        public LoginException(string pMessage) : base(pMessage) { }
    }
}
