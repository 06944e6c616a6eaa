/*
 * Abstracts creation of appointments bound to a given user, so storage code can build them and
 * then fill them.
 */
namespace TellaRex.Service
{
    public interface IAppointmentFactory
    {
        IAppointment CreateInstance(IAppointmentUser pMyAppointmentUser);
    }
}
