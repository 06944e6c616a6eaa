/*
 * Creates empty appointment users that storage code then fills from query rows.
 */
namespace TellaRex.Service
{
    public interface IAppointmentUserFactory
    {
        IAppointmentUser CreateInstance();
    }
}
