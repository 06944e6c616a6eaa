/*
 * Client proxy and XML data classes for drawing a map. GetMap sends a MapSpecification that names
 * a data source, the views to draw, the pushpins and the image options, and it receives MapImage
 * elements in return. The view and point types come from the find proxy in the same namespace, so
 * the results of an address lookup go straight into a render request; MapPoint.GetMap builds the
 * specification and decodes the first image's bytes.
 */
namespace TellaRex.Location.MapPoint.Staging {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;


    /// <summary>
    /// Render service proxy; it has no default endpoint, the caller sets Url.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RenderServiceSoap", Namespace="http://s.mappoint.net/mappoint-30/")]
    public class RenderServiceSoap : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/GetMap", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("MapImage", Namespace="http://s.mappoint.net/mappoint-30/", IsNullable=false)]
        public MapImage[] GetMap(MapSpecification specification) {
            // One image comes back per view of the specification, in the same order.
            object[] results = this.Invoke("GetMap", new object[] {
                        specification});
            // The return attribute reads each array item as a MapImage element in the service
            // namespace; the cast turns the single return part into that array.
            return ((MapImage[])(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class MapSpecification {
        
        private string dataSourceNameField;
        
        /// <summary>
        /// Declared as the abstract MapView; the XmlInclude on MapView lets XmlSerializer write and
        /// read ViewByHeightWidth entries here.
        /// </summary>
        private MapView[] viewsField;
        
        /// <summary>
        /// IsNullable=false on both arrays means a null entry is written as nothing rather than as
        /// a nil element, so it drops out of the list.
        /// </summary>
        private Pushpin[] pushpinsField;
        
        /// <summary>
        /// MapPoint.GetMap fills Options with a Format and ReturnImage before each call.
        /// </summary>
        private MapOptions optionsField;
        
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
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public MapView[] Views {
            get {
                return this.viewsField;
            }
            set {
                this.viewsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Pushpin[] Pushpins {
            get {
                return this.pushpinsField;
            }
            set {
                this.pushpinsField = value;
            }
        }
        
        /// <remarks/>
        public MapOptions Options {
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
    public class MapOptions {
        
        private ImageFormat formatField;
        
        private MapReturnType returnTypeField;
        
        /// <remarks/>
        public ImageFormat Format {
            get {
                return this.formatField;
            }
            set {
                this.formatField = value;
            }
        }
        
        /// <summary>
        /// ReturnImage sends the image bytes in the response; the other values send an address.
        /// </summary>
        public MapReturnType ReturnType {
            get {
                return this.returnTypeField;
            }
            set {
                this.returnTypeField = value;
            }
        }
    }
    
    /// <summary>
    /// Size of the map image in pixels.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class ImageFormat {
        
        /// <summary>
        /// Both sizes default to 0 when not set; MapPoint takes them from the X and Y of its size
        /// point.
        /// </summary>
        private int heightField;
        
        private int widthField;
        
        /// <remarks/>
        public int Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        /// <remarks/>
        public int Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class Pushpin {
        
        /// <summary>
        /// MapPoint assigns the found LatLong object itself, so the pushpin and the find result
        /// share one instance.
        /// </summary>
        private LatLong latLongField;
        
        /// <remarks/>
        public LatLong LatLong {
            get {
                return this.latLongField;
            }
            set {
                this.latLongField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class MapImage {
        
        private MimeData mimeDataField;
        
        /// <summary>
        /// Set only when the map options ask for ReturnImage.
        /// </summary>
        public MimeData MimeData {
            get {
                return this.mimeDataField;
            }
            set {
                this.mimeDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://s.mappoint.net/mappoint-30/")]
    public class MimeData {
        
        /// <summary>
        /// XmlSerializer decodes the base64 text into this array; MapPoint feeds it to Bitmap,
        /// which works out the image format from the bytes.
        /// </summary>
        private byte[] bitsField;
        
        /// <summary>
        /// The image bytes travel as base64 text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Bits {
            get {
                return this.bitsField;
            }
            set {
                this.bitsField = value;
            }
        }
    }
}
