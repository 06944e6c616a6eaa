using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml.Serialization;
using System.Web.Services.Protocols;

namespace TellaRex.SynorelService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class LocationInformation
    {

        private byte[] outdoorMapField;

        private byte[] indoorMapField;

        private string formattedAddressField;

        private string formattedPoIField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] OutdoorMap
        {
            get
            {
                return this.outdoorMapField;
            }
            set
            {
                this.outdoorMapField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] IndoorMap
        {
            get
            {
                return this.indoorMapField;
            }
            set
            {
                this.indoorMapField = value;
            }
        }

        /// <remarks/>
        public string FormattedAddress
        {
            get
            {
                return this.formattedAddressField;
            }
            set
            {
                this.formattedAddressField = value;
            }
        }

        /// <remarks/>
        public string FormattedPoI
        {
            get
            {
                return this.formattedPoIField;
            }
            set
            {
                this.formattedPoIField = value;
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "SynorelLocationServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class SynorelLocationService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        /// <remarks/>
        public SynorelLocationService()
        {
            this.Url = "http://locationserver.example/SynorelService/SynorelLocationService.asmx";
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetLocationInformation", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LocationInformation GetLocationInformation(decimal pLongitude, decimal pLatitude, int pMapWidth, int pMapHeight)
        {
            object[] results = this.Invoke("GetLocationInformation", new object[] {
                        pLongitude,
                        pLatitude,
                        pMapWidth,
                        pMapHeight});
            return ((LocationInformation)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetLocationInformation(decimal pLongitude, decimal pLatitude, int pMapWidth, int pMapHeight, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetLocationInformation", new object[] {
                        pLongitude,
                        pLatitude,
                        pMapWidth,
                        pMapHeight}, callback, asyncState);
        }

        /// <remarks/>
        public LocationInformation EndGetLocationInformation(System.IAsyncResult asyncResult)
        {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocationInformation)(results[0]));
        }
    }
}
