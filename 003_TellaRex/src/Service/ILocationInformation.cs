namespace TellaRex.Service
{
    /// <summary>
    /// The LocationInformation class provides the methods for handling EasyLocation services.
    /// </summary>
    public interface ILocationInformation
    {
        /// <summary>
        /// Position is not part of the SOAP response; it must be set separately.
        /// </summary>
        IPosition Position { get; set; }
        byte[] OutdoorMap { get; set; }
        byte[] IndoorMap { get; set; }
        string FormattedAddress { get; set; }
        string FormattedPoI { get; set; }
    }
}
