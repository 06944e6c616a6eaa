/*
 * Client proxy and XML data classes for the address lookup. FindAddress sends a
 * FindAddressSpecification, built from an Address, a data source name and FindOptions, as one
 * document-literal wrapped SOAP request and turns the answer into FindResults. Every data class is
 * a set of plain properties over private fields, which XmlSerializer writes and reads by property
 * name in the service namespace. An answer nests FindResult, Location, LatLong and
 * MapViewRepresentations down to ViewByHeightWidth; the render proxy in this namespace reuses
 * LatLong and the MapView types, so found data can be sent back unchanged.
 */
namespace TellaRex.Location.MapPoint.Staging {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;


    /// <summary>
    /// Find service proxy; it has no default endpoint, the caller sets Url.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="FindServiceSoap", Namespace="http://s.mappoint.net/mappoint-30/")]
    public class FindServiceSoap : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/FindAddress", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FindResults FindAddress(FindAddressSpecification specification) {
            // Invoke finds the operation's SOAP metadata by this method's name, so the string must
            // match the method; the arguments go out in parameter order inside the wrapper
            // element.
            object[] results = this.Invoke("FindAddress", new object[] {
                        specification});
            // The answer has a single return part, the deserialised FindResults.
            return ((FindResults)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class FindAddressSpecification {
        
        /// <summary>
        /// MapPoint.GetAddress puts its caller's data source name here, and GetMap sends its own
        /// pDataSourceName to the render service in the same way.
        /// </summary>
        private string dataSourceNameField;
        
        /// <summary>
        /// A null address or options object is left out of the request, since XmlSerializer writes
        /// no element for a null reference by default.
        /// </summary>
        private Address inputAddressField;
        
        private FindOptions optionsField;
        
        /// <remarks/>
        public string DataSourceName {
            get {
                return this.dataSourceNameField;
            }
            set {
                this.dataSourceNameField = value;
            }
        }
        
        /// <remarks/>
        public Address InputAddress {
            get {
                return this.inputAddressField;
            }
            set {
                this.inputAddressField = value;
            }
        }
        
        /// <remarks/>
        public FindOptions Options {
            get {
                return this.optionsField;
            }
            set {
                this.optionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class FindOptions {
        
        private FindResultMask resultMaskField;
        
        /// <summary>
        /// Sent as the names of the set flags, separated by spaces.
        /// </summary>
        public FindResultMask ResultMask {
            get {
                return this.resultMaskField;
            }
            set {
                this.resultMaskField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class Address {
        
        /// <summary>
        /// All five parts start null and only the set parts are written, so an Address holding just
        /// a postal code goes out as a single PostalCode element.
        /// </summary>
        private string addressLineField;
        
        private string primaryCityField;
        
        private string subdivisionField;
        
        private string postalCodeField;
        
        private string countryRegionField;
        
        /// <remarks/>
        public string AddressLine {
            get {
                return this.addressLineField;
            }
            set {
                this.addressLineField = value;
            }
        }
        
        /// <remarks/>
        public string PrimaryCity {
            get {
                return this.primaryCityField;
            }
            set {
                this.primaryCityField = value;
            }
        }
        
        /// <remarks/>
        public string Subdivision {
            get {
                return this.subdivisionField;
            }
            set {
                this.subdivisionField = value;
            }
        }
        
        /// <remarks/>
        public string PostalCode {
            get {
                return this.postalCodeField;
            }
            set {
                this.postalCodeField = value;
            }
        }
        
        /// <remarks/>
        public string CountryRegion {
            get {
                return this.countryRegionField;
            }
            set {
                this.countryRegionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class FindResults {
        
        /// <summary>
        /// An empty Results element reads back as a zero-length array, and MapPoint treats that the
        /// same as null.
        /// </summary>
        private FindResult[] resultsField;
        
        /// <summary>
        /// Stays null when the response has no Results element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FindResult[] Results {
            get {
                return this.resultsField;
            }
            set {
                this.resultsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class FindResult {
        
        /// <summary>
        /// MapPoint reads both LatLong and BestMapView from here; those are the two parts its
        /// result mask asks for.
        /// </summary>
        private Location foundLocationField;
        
        /// <remarks/>
        public Location FoundLocation {
            get {
                return this.foundLocationField;
            }
            set {
                this.foundLocationField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class Location {
        
        private LatLong latLongField;
        
        /// <summary>
        /// Only the ByHeightWidth form is mapped in MapViewRepresentations; other elements in the
        /// answer are skipped by XmlSerializer rather than failing the call.
        /// </summary>
        private MapViewRepresentations bestMapViewField;
        
        /// <summary>
        /// Returned only when the find options ask for LatLongFlag.
        /// </summary>
        public LatLong LatLong {
            get {
                return this.latLongField;
            }
            set {
                this.latLongField = value;
            }
        }
        
        /// <summary>
        /// Returned only when the find options ask for BestMapViewFlag.
        /// </summary>
        public MapViewRepresentations BestMapView {
            get {
                return this.bestMapViewField;
            }
            set {
                this.bestMapViewField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class LatLong {
        
        /// <summary>
        /// Both values default to 0.0, so a LatLong built without setting them points to latitude
        /// 0, longitude 0.
        /// </summary>
        private double latitudeField;
        
        private double longitudeField;
        
        /// <remarks/>
        public double Latitude {
            get {
                return this.latitudeField;
            }
            set {
                this.latitudeField = value;
            }
        }
        
        /// <remarks/>
        public double Longitude {
            get {
                return this.longitudeField;
            }
            set {
                this.longitudeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class MapViewRepresentations {
        
        /// <summary>
        /// MapPoint hands this object to the render request as it is, so the view drawn is the one
        /// the find service chose.
        /// </summary>
        private ViewByHeightWidth byHeightWidthField;
        
        /// <remarks/>
        public ViewByHeightWidth ByHeightWidth {
            get {
                return this.byHeightWidthField;
            }
            set {
                this.byHeightWidthField = value;
            }
        }
    }
    
    /// <summary>
    /// Base of the map views; in an array each view is sent with its xsi:type.
    /// </summary>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ViewByHeightWidth))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public abstract class MapView {
    }
    
    /// <summary>
    /// A view given by its centre point and its height and width (kilometres).
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class ViewByHeightWidth : MapView {
        
        /// <summary>
        /// The same LatLong class as in Location and Pushpin, so a found point can serve as a
        /// centre without conversion.
        /// </summary>
        private LatLong centerPointField;
        
        /// <summary>
        /// Height and Width are doubles describing ground extent, unlike the whole-pixel ints of
        /// ImageFormat in the render proxy.
        /// </summary>
        private double heightField;
        
        private double widthField;
        
        /// <remarks/>
        public LatLong CenterPoint {
            get {
                return this.centerPointField;
            }
            set {
                this.centerPointField = value;
            }
        }
        
        /// <remarks/>
        public double Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        /// <remarks/>
        public double Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
    }
}
