/*
 * Contract for creating IPlace instances without naming a concrete class.
 */
namespace TellaRex.Service
{
    public interface IPlaceFactory
    {
        IPlace CreateInstance();
    }
}
