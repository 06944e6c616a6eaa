using TellaRex.Location;
namespace TellaRex.Service
{
    /// <summary>
    /// EventArgs of the location service layer.
    /// </summary>
    public interface ILocationEventArgs
    {
        /// <summary>
        /// Status of the service layer.
        /// </summary>
        string StatusText { get; }
    }
}
