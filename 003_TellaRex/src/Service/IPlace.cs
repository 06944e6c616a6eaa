/*
 * Contract for a named place with identifier, coordinates and a double range.
 */
using System;

namespace TellaRex.Service
{
    public interface IPlace
    {
        Guid Id { get; set; }
        string Name { get; set; }
        decimal Longitude { get; set; }
        decimal Latitude { get; set; }
        double Range { get; set; }
    }
}
