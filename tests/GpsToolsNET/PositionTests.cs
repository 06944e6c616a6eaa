/*
 * Checks Position's conversions between latitude and longitude, datums and map grids against
 * published coordinates, mostly in both directions, plus distance, bearing, moving and text
 * output. A Position holds one point in its current datum: setting Datum converts the coordinates,
 * while Easting, Northing and Zone are read and written in the current Grid. The order in which
 * properties are set therefore matters. Grid errors come out as plain Exceptions.
 */
using System;
using GpsToolsNET;
using Xunit;

// Reference coordinates: EPSG Guidance Note 7-2 worked examples, the Ordnance Survey guide to
// coordinate systems in Great Britain, swisstopo's Rigi example, the aviation formulary's LAX to
// JFK example; the rest are the EPSG definitions as computed by PROJ.
public class PositionTests
{
	static Position At(Datum datum, double lat, double lon)
	{
		// The datum is set before the coordinates so they are taken as given in that datum; set
		// afterwards, the datum change would convert them.
		Position p = new Position();
		p.Datum = datum;
		p.Latitude = lat;
		p.Longitude = lon;
		return p;
	}

	[Fact]
	public void Wgs84_point_gives_utm_easting_northing_and_zone_and_back()
	{
		Position p = At(Datum.WGS_84, 48.5, 9.3);
		p.Grid = Grid.UTM_NORTH;
		Assert.Equal(522161.543, p.Easting, 0.001);
		Assert.Equal(5371919.031, p.Northing, 0.001);
		// 9.3° E lies in zone 32, floor((9.3 + 180) / 6) + 1 = 32, and 48.5° N in latitude band U,
		// 48° to 56° N.
		Assert.Equal("32U", p.Zone);

		Position q = new Position();
		q.Grid = Grid.UTM_NORTH;
		q.Zone = "32U";
		q.Easting = 522161.543;
		q.Northing = 5371919.031;
		Assert.Equal(48.5, q.Latitude, 1e-8);
		Assert.Equal(9.3, q.Longitude, 1e-8);
	}

	[Fact]
	public void Datum_change_wgs84_to_osgb36_moves_latitude_longitude_and_ellipsoid_height()
	{
		// EPSG:1314 parameters.
		Position p = At(Datum.WGS_84, 52.658007, 1.716922);
		p.SetAltitude(100.0, 1);
		// Index 1 is the height that moves with the datum: 100 m becomes 55.298 m on OSGB 36 and
		// 100 m again on return. Index 0 stays 60 m across datum changes.
		p.SetAltitude(60.0, 0);
		p.Grid = Grid.BRITISH_GRID;
		Assert.Equal(651468.555, p.Easting, 0.001);
		Assert.Equal(313183.465, p.Northing, 0.001);

		p.Datum = Datum.OSGB_36;
		Assert.Equal(52.657598695, p.Latitude, 1e-8);
		Assert.Equal(1.718791678, p.Longitude, 1e-8);
		Assert.Equal(55.298, p.Altitude(1), 0.001);
		Assert.Equal(60.0, p.Altitude(0));
		Assert.Equal(651468.555, p.Easting, 0.001);

		p.Datum = Datum.WGS_84;
		Assert.Equal(52.658007, p.Latitude, 1e-8);
		Assert.Equal(100.0, p.Altitude(1), 0.001);
	}

	[Fact]
	public void British_grid_matches_the_ordnance_survey_example()
	{
		Position p = new Position();
		p.Datum = Datum.OSGB_36;
		p.SetLatitudeDMS(52, 39, 27.2531, "N");
		p.SetLongitudeDMS(1, 43, 4.5177, "E");
		p.Grid = Grid.BRITISH_GRID;
		Assert.Equal(651409.903, p.Easting, 0.001);
		Assert.Equal(313177.270, p.Northing, 0.001);
	}

	[Theory]
	[InlineData(Grid.FRENCH_GRID_RGF_93, Datum.ETRS_89, "", 48.85, 2.35, 652301.565, 6861302.726)] // Lambert 2SP
	[InlineData(Grid.SPCS_27, Datum.NAD_27_US_CONUS, "4204", 28.5, -96.0, 903277.798, 77650.942)] // Texas South Central, GN 7-2 (US feet there)
	[InlineData(Grid.SWISS_GRID, Datum.CH_1903_PLUS, "", 47.0580434978694, 8.48641979765, 679520.05, 212273.44)] // oblique Mercator, Rigi
	[InlineData(Grid.DUTCH_GRID, Datum.AMERSFOORT, "", 53.0, 6.0, 196105.283, 557057.739)] // oblique stereographic, GN 7-2
	[InlineData(Grid.DHDN, Datum.DHDN_RAUENBERG, "3", 50.1, 8.7, 3478538.555, 5551444.386)] // Gauss-Krueger zone 3
	[InlineData(Grid.NZMG, Datum.NZGD_49, "", -34.444066, 172.739194, 2487100.664, 6751049.754)]
	public void Grid_families_match_published_coordinates_both_ways(Grid grid, Datum datum, string zone, double lat, double lon, double e, double n)
	{
		Position p = At(datum, lat, lon);
		p.Grid = grid;
		// Grids without zones take ""; the Texas zone is "4204", and Gauss-Krueger zone 3 puts a 3
		// in front of the easting, 3478538.555.
		p.Zone = zone;
		Assert.Equal(e, p.Easting, 0.006);
		Assert.Equal(n, p.Northing, 0.006);
		Assert.Equal(zone, p.Zone);

		Position q = new Position();
		q.Datum = datum;
		// MakeSameGrid copies grid and zone from p, so q takes easting and northing in the same
		// system; 1e-7 degrees is about a centimetre.
		q.MakeSameGrid(p);
		q.Easting = e;
		q.Northing = n;
		Assert.Equal(lat, q.Latitude, 1e-7);
		Assert.Equal(lon, q.Longitude, 1e-7);
	}

	[Fact]
	public void Custom_datum_converts_like_the_builtin_one_and_custom_grid_projects()
	{
		// OSGB 36 typed in by hand: Airy 1830, rotations in arc-seconds, scale in ppm.
		CustomDatum osgb = new CustomDatum();
		osgb.SemiMajorAxis = 6377563.396;
		osgb.E2 = 0.00667054;
		osgb.DeltaX = 446.448; osgb.DeltaY = -125.157; osgb.DeltaZ = 542.06;
		osgb.RotX = 0.15; osgb.RotY = 0.247; osgb.RotZ = 0.842;
		osgb.ScaleFactor = -20.489;
		Position p = At(Datum.WGS_84, 52.658007, 1.716922);
		p.SetAltitude(100.0, 1);
		// Setting CustomDatum switches Datum to CUSTOM_DATUM and converts the point, which must
		// land where the built-in OSGB 36 put it.
		p.CustomDatum = osgb;
		Assert.Equal(Datum.CUSTOM_DATUM, p.Datum);
		Assert.Equal(52.657598695, p.Latitude, 1e-8);
		Assert.Equal(1.718791678, p.Longitude, 1e-8);

		// GN 7-2 Lambert 1SP example, JAD69 / Jamaica National Grid on Clarke 1866.
		CustomDatum clarke = new CustomDatum();
		clarke.SemiMajorAxis = 6378206.4;
		clarke.E2 = 0.006768657997291;
		CustomGrid jamaica = new CustomGrid();
		jamaica.CustomDatum = clarke;
		jamaica.Algorithm = Algorithm.LAMBERT_1SP;
		jamaica.LatitudeOfOrigin = 18.0;
		jamaica.LongitudeOfOrigin = -77.0;
		jamaica.ScaleFactor = 1.0;
		jamaica.FalseEasting = 250000.0;
		jamaica.FalseNorthing = 150000.0;
		Position j = new Position();
		// The datum is set before the DMS values so they are read in it; setting CustomGrid then
		// switches Grid to CUSTOM_GRID.
		j.CustomDatum = clarke;
		j.SetLatitudeDMS(17, 55, 55.80, "N");
		j.SetLongitudeDMS(76, 56, 37.26, "W");
		j.CustomGrid = jamaica;
		Assert.Equal(Grid.CUSTOM_GRID, j.Grid);
		Assert.Equal(255966.58, j.Easting, 0.006);
		Assert.Equal(142493.51, j.Northing, 0.006);
	}

	[Fact]
	public void Great_circle_distance_and_bearing_lax_to_jfk()
	{
		Position lax = new Position();
		lax.SetLatitudeDMS(33, 57, 0, "N");
		lax.SetLongitudeDMS(118, 24, 0, "W");
		Position jfk = new Position();
		jfk.SetLatitudeDMS(40, 38, 0, "N");
		jfk.SetLongitudeDMS(73, 47, 0, "W");
		// 0.623585 rad × 6371000 m ≈ 3972860 m, met to 10 m; the two bearings are not 180° apart
		// because a great circle's heading changes along its path.
		Assert.Equal(0.623585, lax.Distance(jfk, DistanceMethod.GREAT_CIRCLE_DISTANCE_RADIANS), 1e-6);
		Assert.Equal(0.623585 * 6371000.0, lax.Distance(jfk, DistanceMethod.GREAT_CIRCLE_DISTANCE), 10.0);
		Assert.Equal(65.892, lax.Bearing(jfk, DistanceMethod.GREAT_CIRCLE_DISTANCE), 0.001);
		Assert.Equal(273.858, jfk.Bearing(lax, DistanceMethod.GREAT_CIRCLE_DISTANCE), 0.001);
	}

	[Theory]
	[InlineData(DistanceMethod.GREAT_CIRCLE_DISTANCE, 250000.0, 135.0)]
	[InlineData(DistanceMethod.PYTHAGORAS, 1500.0, 300.0)]
	public void Move_then_distance_and_bearing_give_the_move_back(DistanceMethod method, double distance, double bearing)
	{
		Position start = At(Datum.WGS_84, 48.5, 9.3);
		// PYTHAGORAS works on easting and northing, so start is given a UTM grid before it is
		// copied into moved.
		start.Grid = Grid.UTM_NORTH;
		Position moved = new Position(start);
		moved.Move(distance, bearing, method);
		Assert.Equal(distance, start.Distance(moved, method), 0.001);
		Assert.Equal(bearing, start.Bearing(moved, method), 1e-4);
	}

	[Fact]
	public void Dms_and_text_output()
	{
		Position p = new Position();
		p.SetLatitudeDMS(33, 57, 0, "S");
		p.SetLongitudeDMS(151, 12, 30.5, "E");
		p.LatitudeDMS(out short d, out short m, out double s, out string hemi);
		Assert.Equal(new object[] { (short)33, (short)57, 0.0, "S" }, new object[] { d, m, s, hemi });
		p.LongitudeDMS(out d, out m, out s, out hemi);
		Assert.Equal(new object[] { (short)151, (short)12, 30.5, "E" }, new object[] { d, m, s, hemi });
		// Format 0 is signed decimal degrees (33 + 57 / 60 = 33.95, south negative), 1 is degrees
		// and decimal minutes, 2 is degrees, minutes and seconds.
		Assert.Equal("-33.950000", p.LatitudeString(0));
		Assert.Equal("33 57.0000 S", p.LatitudeString(1));
		Assert.Equal("151 12 30.500 E", p.LongitudeString(2));
	}

	[Fact]
	public void Make_same_grid_takes_the_other_utm_zone()
	{
		Position west = At(Datum.WGS_84, 48.5, 9.3);
		west.Grid = Grid.UTM_NORTH;
		Position east = At(Datum.WGS_84, 48.5, 12.1);
		east.Grid = Grid.UTM_NORTH;
		Assert.Equal("33U", east.Zone);
		Assert.False(west.IsSameGrid(east));

		// A position moved into the other zone is compared in its new zone.
		Position moved = At(Datum.WGS_84, 48.5, 9.3);
		moved.Grid = Grid.UTM_NORTH;
		Assert.Equal("32U", moved.Zone);
		// Changing the longitude to 12.1 puts moved into zone 33U, which covers 12° to 18° E.
		moved.Longitude = 12.1;
		Assert.True(moved.IsSameGrid(east));

		east.MakeSameGrid(west);
		Assert.True(west.IsSameGrid(east));
		Assert.Equal("32U", east.Zone);
		// Forced into zone 32, 12.1° E lies about 3.1° east of the 9° central meridian, roughly
		// 228 km at 48.5° N, so the easting passes 700000 m.
		Assert.True(east.Easting > 700000.0);
		// The 2000 m tolerance allows for grid distortion that far outside the zone.
		Assert.Equal(west.Distance(east, DistanceMethod.GREAT_CIRCLE_DISTANCE), west.Distance(east, DistanceMethod.PYTHAGORAS), 2000.0);
	}

	[Fact]
	public void Grid_errors_surface_as_exceptions()
	{
		Position p = At(Datum.WGS_84, 48.5, 9.3);
		Assert.Throws<Exception>(() => p.Easting);
		p.Grid = Grid.UTM_NORTH;
		// UTM zones run 1 to 60 and band letters skip I, so both settings throw and the zone stays
		// 32U.
		Assert.Throws<Exception>(() => p.Zone = "61");
		Assert.Throws<Exception>(() => p.Zone = "32I");
		Assert.Equal("32U", p.Zone);
		p.Grid = Grid.SYSTEM_34;
		Assert.Throws<Exception>(() => p.Northing);
		p.Grid = Grid.SPCS_83;
		Assert.Throws<Exception>(() => p.Northing);
	}
}
