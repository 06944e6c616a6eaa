/*
 * Sends a longitude, latitude and map size to a remote SOAP location service and reads back a
 * LocationInformation holding two map images as byte arrays and two text fields. A call can run
 * blocking through GetLocationInformation, or as a
 * BeginGetLocationInformation/EndGetLocationInformation pair. Both paths use the same operation
 * name and argument order, and both take the first element of the result array as the reply.
 * LocationInformation is a plain container that the XML serializer fills from the response.
 * Warning 1591 (missing XML doc comments) stays off until the restore at the end.
 */
#pragma warning disable 1591

namespace TellaRex.SynorelService {
    [System.Web.Services.WebServiceBindingAttribute(Name="SynorelLocationServiceSoap", Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SynorelLocationService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public SynorelLocationService() {
            // The constructor sets a fixed endpoint; callers can reach another host by assigning
            // Url after construction.
            this.Url = "http://192.168.56.128/SynorelService/SynorelLocationService.asmx";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetLocationInformation", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LocationInformation GetLocationInformation(decimal pLongitude, decimal pLatitude, int pMapWidth, int pMapHeight) {
            // Invoke serializes these values in this order, so the order must match the service's
            // declared parameters.
            object[] results = this.Invoke("GetLocationInformation", new object[] {
                        pLongitude,
                        pLatitude,
                        pMapWidth,
                        pMapHeight});
            // results[0] is the deserialized return value. A null reply returns null, and any
            // other type throws InvalidCastException.
            return ((LocationInformation)(results[0]));
        }

        public System.IAsyncResult BeginGetLocationInformation(decimal pLongitude, decimal pLatitude, int pMapWidth, int pMapHeight, System.AsyncCallback callback, object asyncState) {
            // The request starts without blocking. The callback runs on completion, and asyncState
            // comes back through the IAsyncResult.
            return this.BeginInvoke("GetLocationInformation", new object[] {
                        pLongitude,
                        pLatitude,
                        pMapWidth,
                        pMapHeight}, callback, asyncState);
        }

        public LocationInformation EndGetLocationInformation(System.IAsyncResult asyncResult) {
            // This needs the IAsyncResult returned by BeginGetLocationInformation. It blocks until
            // the reply arrives and rethrows any failure from the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((LocationInformation)(results[0]));
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LocationInformation {
        
        private byte[] outdoorMapField;
        
        private byte[] indoorMapField;
        
        private string formattedAddressField;
        
        private string formattedPoIField;

        /// <summary>
        /// The base64Binary type makes the image bytes travel as Base64 text inside the XML
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] OutdoorMap {
            get {
                return this.outdoorMapField;
            }
            set {
                this.outdoorMapField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] IndoorMap {
            get {
                return this.indoorMapField;
            }
            set {
                this.indoorMapField = value;
            }
        }
        
        public string FormattedAddress {
            get {
                return this.formattedAddressField;
            }
            set {
                this.formattedAddressField = value;
            }
        }
        
        public string FormattedPoI {
            get {
                return this.formattedPoIField;
            }
            set {
                this.formattedPoIField = value;
            }
        }
    }
}

#pragma warning restore 1591
