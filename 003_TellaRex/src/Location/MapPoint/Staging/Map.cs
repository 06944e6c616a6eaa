/*
 * Enumerations for an XML web-service contract, each tagged with the same XML namespace so
 * XmlSerializer reads and writes them by member name inside that namespace. Three of them carry
 * the Flags attribute and use powers of two, so several members can share one value; the rest
 * number their members implicitly from 0 in declaration order. They hold no state or logic and
 * only give typed names to choices in requests and results.
 */
namespace TellaRex.Location.MapPoint.Staging
{
	using System.Xml.Serialization;
	using System;

	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	[System.Flags()]
	public enum DataSourceCapability 
	{
		/// <summary>
		/// Powers of two let capabilities combine, e.g. CanFindPlaces | CanRoute is 2 + 8 = 10, and
		/// XmlSerializer writes such a combined value as the member names separated by spaces.
		/// </summary>
		CanDrawMaps = 1,
		CanFindPlaces = 2,
		CanFindNearby = 4,
		CanRoute = 8,
		CanFindAddress = 16,
		HasIcons = 32,
		DataServiceQuery = 64,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum DirectionAction 
	{
		/// <summary>
		/// No explicit values, so Other is 0 and each later member is one higher; inserting a
		/// member shifts the numbers after it, but the serialized names stay the same.
		/// </summary>
		Other,
		Depart,
		Arrive,
		TurnLeft,
		TurnRight,
		BearLeft,
		BearRight,
		Merge,
		Continue,
		TurnBack,
		TakeRoundabout,
		ConstructionDelay,
		ConstructionStop,
		NameChange,
		LeftLeft,
		LeftRight,
		RightLeft,
		RightRight,
		TakeRamp,
		TakeRampLeft,
		TakeRampRight,
		KeepStraight,
		KeepLeft,
		KeepRight,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum DirectionType 
	{
		Driving,
		Border,
		StartOfDay,
		EndOfDay,
		Warning,
		Waypoint,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum DistanceUnit 
	{
		/// <summary>
		/// Kilometer is 0, so a new field of this type starts as Kilometer.
		/// </summary>
		Kilometer,
		Mile,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	[System.Flags()]
	public enum FindResultMask 
	{
		/// <summary>
		/// Callers pick which parts of a find result to fill by OR-ing bits, e.g. LatLongFlag |
		/// AddressFlag gives 1 + 4 = 5.
		/// </summary>
		LatLongFlag = 1,
		EntityFlag = 2,
		AddressFlag = 4,
		BestMapViewFlag = 8,
		MatchDetailsFlag = 16,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum MapFontSize 
	{
		Smallest,
		Smaller,
		Medium,
		Larger,
		Largest,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum MapReturnType 
	{
		ReturnImage,
		ReturnUrl,
		ReturnSecureUrl,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum MapStyle 
	{
		DefaultStyle,
		Locator,
		Terrain,
		Road,
		Political,
		Small,
		LocatorBW,
		TerrainBW,
		RoadBW,
		PoliticalBW,
		SmallBW,
		Comprehensive,
		PhysicalFeatures,
		Tectonic,
		EarthByDay,
		EarthByNight,
		Ecoregions,
		Climate,
		TemperatureJanuary,
		TemperatureJuly,
		PrecipitationJanuary,
		PrecipitationJuly,
		PrecipitationAnnual,
		Languages,
		Religions,
		PopulationDensity,
		Parks,
		TimeZones,
		Outline,
		Phone,
		PhoneBW,
		Night,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum PaletteType 
	{
		Color,
		GrayScale,
		Monochrome,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum RouteHighlightColor 
	{
		DefaultColor,
		Green,
		Yellow,
		Cyan,
		Red,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	[System.Flags()]
	public enum RouteResultMask 
	{
		/// <summary>
		/// Asking for both parts gives 1 + 2 = 3.
		/// </summary>
		Itinerary = 1,
		CalculatedRouteRepresentation = 2,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum SearchOperatorFlag 
	{
		/// <summary>
		/// This enum has no Flags attribute, so And is 0 and Or is 1 and the two are not meant to
		/// be combined.
		/// </summary>
		And,
		Or,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum SegmentPreference 
	{
		Quickest,
		Shortest,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum SnapType 
	{
		Normal,
		City,
		NearestRoad,
	}


	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum SortDirection 
	{
		Ascending,
		Descending,
	}

	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
	public enum SpatialRelation 
	{
		WithinArea,
		TouchesArea,
	}
}
