/*
 * Client proxy for a remote SOAP web service, built on SoapHttpClientProtocol, offering five
 * operations: version info, country/region info, entity types, data source info and great-circle
 * distances. Each operation has a blocking method that passes its arguments to Invoke and casts
 * the first result, plus a Begin/End pair that runs the same call asynchronously. Two header
 * properties hold the customer and user info headers. The SoapHeader attributes on every blocking
 * method make the framework attach whatever those properties hold, so set them and Url before
 * making any call.
 */
namespace TellaRex.Location.MapPoint.Staging {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;


    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CommonServiceSoap", Namespace="http://s.mappoint.net/mappoint-30/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MapPointConstants))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FindResult[]))]
    public class CommonServiceSoap : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Customer header sent with every operation on this instance; it stays null until the
        /// property below sets it.
        /// </summary>
        private CustomerInfoHeader customerInfoHeaderValueField;
        
        /// <summary>
        /// User header sent with every operation on this instance; it stays null until the property
        /// below sets it.
        /// </summary>
        private UserInfoHeader userInfoHeaderValueField;
        
        /// <remarks/>
        public CommonServiceSoap() {
            // Default endpoint; reassign Url after construction and before the first call to
            // target another server.
            this.Url = "http://findv3.staging.mappoint.net/Find-30/Common.asmx";
        }

        /// <remarks/>
        public CustomerInfoHeader CustomerInfoHeaderValue {
            get {
                return this.customerInfoHeaderValueField;
            }
            set {
                // Replacing the header object affects every later call made through this instance.
                this.customerInfoHeaderValueField = value;
            }
        }

        /// <remarks/>
        public UserInfoHeader UserInfoHeaderValue {
            get {
                return this.userInfoHeaderValueField;
            }
            set {
                this.userInfoHeaderValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/GetVersionInfo", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("VersionInfo", Namespace="http://s.mappoint.net/mappoint-30/", IsNullable=false)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("CustomerInfoHeaderValue")]
        public VersionInfo[] GetVersionInfo() {
            // Invoke looks up the SOAP attributes of the method named by this string, sends a
            // wrapped literal request with no arguments, and blocks until the response arrives; a
            // SOAP fault surfaces as an exception.
            object[] results = this.Invoke("GetVersionInfo", new object[0]);
            // Index 0 holds the deserialized return value, built from the repeated VersionInfo
            // elements of the response.
            return ((VersionInfo[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetVersionInfo(System.AsyncCallback callback, object asyncState) {
            // Returns at once; the callback runs when the response arrives, and asyncState comes
            // back through the IAsyncResult.
            return this.BeginInvoke("GetVersionInfo", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public VersionInfo[] EndGetVersionInfo(System.IAsyncResult asyncResult) {
            // Blocks until the matching Begin call finishes and rethrows any error from it, so
            // pass only the IAsyncResult that BeginGetVersionInfo returned.
            object[] results = this.EndInvoke(asyncResult);
            return ((VersionInfo[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/GetCountryRegionInfo", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("CountryRegionInfo", Namespace="http://s.mappoint.net/mappoint-30/", IsNullable=false)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("CustomerInfoHeaderValue")]
        public CountryRegionInfo[] GetCountryRegionInfo(int[] entityIDs) {
            // The argument array matches the method's parameters by position; entityIDs becomes
            // the only child element of the request.
            object[] results = this.Invoke("GetCountryRegionInfo", new object[] {
                        entityIDs});
            // The response array is cast back to the element type named in the return attribute.
            return ((CountryRegionInfo[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetCountryRegionInfo(int[] entityIDs, System.AsyncCallback callback, object asyncState) {
            // The operation name must equal the blocking method's name, because the framework
            // takes the SOAP and header attributes from that method.
            return this.BeginInvoke("GetCountryRegionInfo", new object[] {
                        entityIDs}, callback, asyncState);
        }
        
        /// <remarks/>
        public CountryRegionInfo[] EndGetCountryRegionInfo(System.IAsyncResult asyncResult) {
            // Pass only the IAsyncResult from BeginGetCountryRegionInfo; errors from the call are
            // rethrown here.
            object[] results = this.EndInvoke(asyncResult);
            return ((CountryRegionInfo[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("CustomerInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/GetEntityTypes", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("EntityType", Namespace="http://s.mappoint.net/mappoint-30/", IsNullable=false)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserInfoHeaderValue")]
        public EntityType[] GetEntityTypes(string dataSourceName) {
            // dataSourceName is sent as the single request argument under the blocking method's
            // header attributes.
            object[] results = this.Invoke("GetEntityTypes", new object[] {
                        dataSourceName});
            return ((EntityType[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetEntityTypes(string dataSourceName, System.AsyncCallback callback, object asyncState) {
            // Uses the same operation name as GetEntityTypes, so that method's headers apply here
            // as well.
            return this.BeginInvoke("GetEntityTypes", new object[] {
                        dataSourceName}, callback, asyncState);
        }
        
        /// <remarks/>
        public EntityType[] EndGetEntityTypes(System.IAsyncResult asyncResult) {
            // Pass only the IAsyncResult from BeginGetEntityTypes; this waits for completion if
            // the call is still running.
            object[] results = this.EndInvoke(asyncResult);
            return ((EntityType[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/GetDataSourceInfo", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("DataSource", Namespace="http://s.mappoint.net/mappoint-30/", IsNullable=false)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("CustomerInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserInfoHeaderValue")]
        public DataSource[] GetDataSourceInfo(string[] dataSourceNames) {
            // The whole name array travels as one argument, so a single request covers every name
            // given.
            object[] results = this.Invoke("GetDataSourceInfo", new object[] {
                        dataSourceNames});
            return ((DataSource[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetDataSourceInfo(string[] dataSourceNames, System.AsyncCallback callback, object asyncState) {
            // Uses the same operation name as GetDataSourceInfo, so that method's headers apply
            // here as well.
            return this.BeginInvoke("GetDataSourceInfo", new object[] {
                        dataSourceNames}, callback, asyncState);
        }
        
        /// <remarks/>
        public DataSource[] EndGetDataSourceInfo(System.IAsyncResult asyncResult) {
            // Pass only the IAsyncResult from BeginGetDataSourceInfo; errors from the call are
            // rethrown here.
            object[] results = this.EndInvoke(asyncResult);
            return ((DataSource[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://s.mappoint.net/mappoint-30/GetGreatCircleDistances", RequestNamespace="http://s.mappoint.net/mappoint-30/", ResponseNamespace="http://s.mappoint.net/mappoint-30/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("double", Namespace="http://s.mappoint.net/mappoint-30/", IsNullable=false)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("CustomerInfoHeaderValue")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("UserInfoHeaderValue")]
        public double[] GetGreatCircleDistances(LatLong[] latLongs) {
            // The coordinate array is sent as one argument; the service returns its distances as a
            // double array.
            object[] results = this.Invoke("GetGreatCircleDistances", new object[] {
                        latLongs});
            // The cast succeeds only because the return attribute maps each repeated double
            // element to a double.
            return ((double[])(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetGreatCircleDistances(LatLong[] latLongs, System.AsyncCallback callback, object asyncState) {
            // Uses the same operation name as GetGreatCircleDistances, so that method's headers
            // apply here as well.
            return this.BeginInvoke("GetGreatCircleDistances", new object[] {
                        latLongs}, callback, asyncState);
        }
        
        /// <remarks/>
        public double[] EndGetGreatCircleDistances(System.IAsyncResult asyncResult) {
            // Pass only the IAsyncResult from BeginGetGreatCircleDistances; this waits for
            // completion if the call is still running.
            object[] results = this.EndInvoke(asyncResult);
            // Index 0 holds the deserialized distance array, as in the blocking method.
            return ((double[])(results[0]));
        }
    }
}
