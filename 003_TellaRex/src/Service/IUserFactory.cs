/*
 * Creates empty users that the login lookup then fills from the matching row.
 */
namespace TellaRex.Service
{
    public interface IUserFactory
    {
        IUser CreateInstance();
    }
}
