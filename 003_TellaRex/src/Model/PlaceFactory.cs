/*
 * Hands out new, empty Place objects as IPlace, keeping the internal class hidden.
 */
using TellaRex.Service;

namespace TellaRex.Model
{
    class PlaceFactory:IPlaceFactory
    {
        #region IPlaceFactory Members

        public IPlace CreateInstance()
        {
            return new Place();
        }

        #endregion
    }
}
