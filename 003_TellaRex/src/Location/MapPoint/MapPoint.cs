/*
 * Looks up an address and then draws a map of what was found, through two SOAP services whose
 * endpoints come from application settings read when the class is first used. GetAddress must run
 * first, because GetMap takes its results and views (kept in the same order) together with the
 * same data source name. Each call makes a new proxy, and a WebException from either service is
 * rethrown as LocationException naming the endpoint.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Net;
using TellaRex.Extension;
using TellaRex.Location.MapPoint.Staging;

namespace TellaRex.Location.MapPoint
{
    /// <summary>
    /// Resolves an address and renders its map through the find and render web services
    /// </summary>
    public class MapPoint
    {
        /// <summary>
        /// Find service address, from the setting MapFindServiceUrl
        /// </summary>
        public static string FindServiceUrl = ConfigurationManager.AppSettings["MapFindServiceUrl"];

        /// <summary>
        /// Render service address, from the setting MapRenderServiceUrl
        /// </summary>
        public static string RenderServiceUrl = ConfigurationManager.AppSettings["MapRenderServiceUrl"];

        /// <summary>
        /// Resolve address; the views are the best map view of each result
        /// </summary>
        public static void GetAddress( Address pAddress, string pDataSourceName, out FindResults pResults, out ViewByHeightWidth[] pViews )
        {
            FindServiceSoap findService = new FindServiceSoap();
            findService.Url = FindServiceUrl;

            FindAddressSpecification specification = new FindAddressSpecification();
            specification.DataSourceName = pDataSourceName;
            specification.InputAddress = pAddress;
            specification.Options = new FindOptions();
            // Both flags are needed: the loop below reads BestMapView, and GetMap reads LatLong
            // for its pushpins.
            specification.Options.ResultMask = FindResultMask.LatLongFlag | FindResultMask.BestMapViewFlag;

            try
            {
                // If the call throws, the out parameters stay unassigned, which C# allows because
                // the method then leaves through an exception.
                pResults = findService.FindAddress( specification );
            }
            catch( WebException ex )
            {
                throw new LocationException( "The map service at " + findService.Url + " does not answer: " + ex.Message );
            }

            // A null answer, a missing Results element and an empty array all count as not found,
            // so past this point there is at least one result.
            if( pResults == null || pResults.Results == null || pResults.Results.Length == 0 )
            {
                throw new LocationException( "The address was not found." );
            }

            // pViews[i] belongs to Results[i]; two matches give two views, which GetMap pairs with
            // two pushpins.
            pViews = new ViewByHeightWidth[pResults.Results.Length];
            for( int i = 0; i < pResults.Results.Length; i++ )
            {
                pViews[i] = pResults.Results[i].FoundLocation.BestMapView.ByHeightWidth;
            }
        }

        /// <summary>
        /// Render map of the views with a pushpin on each result; pViewSize.X is the width, Y the height
        /// </summary>
        public static Image GetMap( FindResults pResults, ViewByHeightWidth[] pViews, string pDataSourceName, Point pViewSize )
        {
            RenderServiceSoap renderService = new RenderServiceSoap();
            renderService.Url = RenderServiceUrl;

            MapSpecification specification = new MapSpecification();
            specification.DataSourceName = pDataSourceName;
            // The ViewByHeightWidth array is stored as a MapView array through array covariance.
            specification.Views = pViews;
            specification.Options = new MapOptions();
            specification.Options.Format = new ImageFormat();
            // The point serves as a size: new Point(400, 300) asks for an image 400 pixels wide
            // and 300 high.
            specification.Options.Format.Width = pViewSize.X;
            specification.Options.Format.Height = pViewSize.Y;
            // ReturnImage makes the answer carry MimeData.Bits, which the last line decodes.
            specification.Options.ReturnType = MapReturnType.ReturnImage;
            specification.Pushpins = new Pushpin[pResults.Results.Length];
            for( int i = 0; i < pResults.Results.Length; i++ )
            {
                specification.Pushpins[i] = new Pushpin();
                specification.Pushpins[i].LatLong = pResults.Results[i].FoundLocation.LatLong;
            }

            MapImage[] images;
            try
            {
                images = renderService.GetMap( specification );
            }
            catch( WebException ex )
            {
                throw new LocationException( "The map service at " + renderService.Url + " does not answer: " + ex.Message );
            }

            // Only the first image is used. The memory stream is left open because Bitmap keeps
            // reading from its stream for as long as the image lives.
            return new Bitmap( new MemoryStream( images[0].MimeData.Bits ) );
        }
    }
}
