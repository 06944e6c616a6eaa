using System.Collections.Generic;
using TellaRex.Location;
using TellaRex.Service;
using Xunit;

// The GPS location service on an unlicensed GPS library: the port is refused, so it falls back.
public class LocationServiceTests
{
	[Fact]
	public void My_position_is_the_fallback_and_the_status_is_started_then_cleared()
	{
		var service = new LocationService();
		var status = new List<string>();
		service.AddObserverToLocationEvent((sender, e) => status.Add(e.StatusText));

		IPosition position = service.GetMyPosition();

		Assert.Equal(53.5570655M, position.Latitide);
		Assert.Equal(10.0229055M, position.Longitude);
		Assert.Equal(new[] { "Starting GPS positioning...", "" }, status);
	}
}
