namespace TellaRex.Service
{
    /// <summary>
    /// Represents two coordinates of a simple positon (longitude and latitude).
    /// </summary>
    public interface IPosition
    {
        decimal Longitude { get; set; }
        /// <summary>
        /// The spelling Latitide is part of the contract that every implementation must match.
        /// </summary>
        decimal Latitide { get; set; }
    }
}
