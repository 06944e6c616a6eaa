/*
 * SOAP client proxy for a remote location lookup: it sends a longitude, latitude and map width and
 * height, and gets back a map as raw bytes plus an address string. The blocking call and the
 * Begin/End pair both run the same GetLocationInformation operation with the same four arguments.
 * They read the reply from the first result slot as a LocationInformation, which the XML
 * serializer fills from the response.
 */
namespace TellaRex.SynorelServer {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SynorelLocationServiceSoap", Namespace="http://tempuri.org/")]
    public class SynorelLocationService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Sets a default endpoint; callers can assign Url before any call to target another
        /// server.
        /// </summary>
        public SynorelLocationService() {
            this.Url = "http://localhost:1155/SynorelLocationService/SynorelLocationService.asmx";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetLocationInformation", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LocationInformation GetLocationInformation(decimal pLongitude, decimal pLatitude, int pMapWidth, int pMapHeight) {
            // The array lists the arguments in the method's parameter order, because Invoke pairs
            // each value with the calling method's parameters when it builds the request.
            object[] results = this.Invoke("GetLocationInformation", new object[] {
                        pLongitude,
                        pLatitude,
                        pMapWidth,
                        pMapHeight});
            return ((LocationInformation)(results[0]));
        }
        
        public System.IAsyncResult BeginGetLocationInformation(decimal pLongitude, decimal pLatitude, int pMapWidth, int pMapHeight, System.AsyncCallback callback, object asyncState) {
            // Starts the same request without blocking; pass the returned IAsyncResult to
            // EndGetLocationInformation to get the reply.
            return this.BeginInvoke("GetLocationInformation", new object[] {
                        pLongitude,
                        pLatitude,
                        pMapWidth,
                        pMapHeight}, callback, asyncState);
        }
        
        public LocationInformation EndGetLocationInformation(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the reply if it has not arrived and throws any SOAP fault or
            // transport error raised by the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((LocationInformation)(results[0]));
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LocationInformation {
        
        private byte[] mapField;
        
        private string addressField;
        
        /// <summary>
        /// The base64Binary type makes the map bytes travel as base64 text in the XML and decode
        /// back into this array on receipt.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Map {
            get {
                return this.mapField;
            }
            set {
                this.mapField = value;
            }
        }
        
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
    }
}
