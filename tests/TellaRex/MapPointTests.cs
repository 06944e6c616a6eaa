/*
 * Checks address lookup, map drawing and the two location service proxies against a local
 * LocationServer, one per test instance. The constructor points the static service URLs at that
 * server, so they are reassigned for every test. Dispose stops the server unless a test has
 * already stopped it and cleared the field.
 */
extern alias p002;
using System;
using System.Drawing;
using System.IO;
using Stubs;
using TellaRex.Extension;
using TellaRex.Location.MapPoint;
using TellaRex.Location.MapPoint.Staging;
using Xunit;

// Locate me! and the location service proxies, against the stand-in server started here.
public class MapPointTests : IDisposable
{
	private LocationServer mServer = LocationServer.Start(0);

	public MapPointTests()
	{
		MapPoint.FindServiceUrl = mServer.Url + "Find.asmx";
		MapPoint.RenderServiceUrl = mServer.Url + "Render.asmx";
	}

	public void Dispose() { if (mServer != null) mServer.Stop(); }

	private static Address SampleAddress()
	{
		return new Address { AddressLine = "Sample Street 1", PrimaryCity = "Sampleton", Subdivision = "Sampleton", PostalCode = "12345", CountryRegion = "DE" };
	}

	[Fact]
	public void LocateMe_ResolvesAddressAndDrawsItsMapWithPushpin()
	{
		FindResults results;
		ViewByHeightWidth[] views;
		MapPoint.GetAddress(SampleAddress(), "MapPoint.EU", out results, out views);
		Assert.Single(views);
		Assert.Equal(results.Results[0].FoundLocation.LatLong.Latitude, views[0].CenterPoint.Latitude);

		// At 240 × 225 the centre pixel is (120, 112), with 225 / 2 rounded down.
		using (Bitmap map = (Bitmap)MapPoint.GetMap(results, views, "MapPoint.EU", new Point(240, 225)))
		{
			Assert.Equal(new Size(240, 225), map.Size);
			// The pushpin of the found address sits in the centre of its best view.
			Assert.Equal(Color.Red.ToArgb(), map.GetPixel(120, 112).ToArgb());
		}
	}

	[Fact]
	public void GetAddress_NothingFound_Throws()
	{
		FindResults results;
		ViewByHeightWidth[] views;
		LocationException ex = Assert.Throws<LocationException>(() => MapPoint.GetAddress(new Address(), "MapPoint.EU", out results, out views));
		Assert.Equal("The address was not found.", ex.Message);
	}

	[Fact]
	public void GetAddress_NothingAnswers_MessageNamesTheService()
	{
		mServer.Stop();
		// The URL is read before the field is cleared, and clearing it keeps Dispose from stopping
		// the server a second time.
		string url = mServer.Url;
		mServer = null;
		FindResults results;
		ViewByHeightWidth[] views;
		LocationException ex = Assert.Throws<LocationException>(() => MapPoint.GetAddress(SampleAddress(), "MapPoint.EU", out results, out views));
		// With the server stopped the lookup fails, and the message names the full URL of the find
		// service.
		Assert.StartsWith("The map service at " + url + "Find.asmx does not answer: ", ex.Message);
	}

	[Fact]
	public void LocationServiceProxies_GetLocationInformation()
	{
		// The p002 extern alias reaches the second proxy assembly, so both proxies are called with
		// the same point, longitude first (10.0229055), then latitude.
		p002::TellaRex.SynorelService.SynorelLocationService service002 = new p002::TellaRex.SynorelService.SynorelLocationService { Url = mServer.Url };
		p002::TellaRex.SynorelService.LocationInformation info002 = service002.GetLocationInformation(10.0229055M, 53.5570655M, 120, 90);
		// The returned map bytes decode as images of exactly the requested width and height.
		Assert.Equal(new Size(120, 90), Image.FromStream(new MemoryStream(info002.OutdoorMap)).Size);
		Assert.Equal(new Size(120, 90), Image.FromStream(new MemoryStream(info002.IndoorMap)).Size);
		Assert.Contains("53.5570655", info002.FormattedAddress);
		Assert.Contains("10.0229055", info002.FormattedPoI);

		TellaRex.SynorelServer.SynorelLocationService service004 = new TellaRex.SynorelServer.SynorelLocationService { Url = mServer.Url };
		TellaRex.SynorelServer.LocationInformation info004 = service004.GetLocationInformation(10.0229055M, 53.5570655M, 64, 48);
		Assert.Equal(new Size(64, 48), Image.FromStream(new MemoryStream(info004.Map)).Size);
		Assert.Contains("53.5570655", info004.Address);
	}
}
