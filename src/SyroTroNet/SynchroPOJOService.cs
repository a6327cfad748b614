// The client proxy of the synchronisation web service, in the form wsdl.exe gives a web
// reference: document/literal SOAP calls, the address read from the program's setting
// syrotro_SyroTroNet_SynchroPOJOService (App.config can override it).
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

namespace DORDANOR.SyroTroNet {

    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name="SynchroPOJOServiceSoapBinding", Namespace="http://www.syrotro.net/synchro")]
    public partial class SynchroPOJOService : SoapHttpClientProtocol {

        /// <summary>
        /// Each call below goes to the address set here; Url can be assigned afterwards to point
        /// this one proxy elsewhere.
        /// </summary>
        public SynchroPOJOService() {
            this.Url = global::DORDANOR.Properties.Settings.Default.syrotro_SyroTroNet_SynchroPOJOService;
        }

        /// <summary>
        /// The empty first argument sends an empty SOAPAction. With wrapped parameters the
        /// arguments become child elements of one element named after the operation, in the order
        /// of the array given to Invoke, so names and order must match the service.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace="http://www.syrotro.net/synchro", ResponseNamespace="http://www.syrotro.net/synchro", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public bool login2(string user, string password, string key, string client) {
            // Invoke blocks until the answer comes, and a SOAP fault from the service surfaces as
            // a SoapException.
            object[] results = this.Invoke("login2", new object[] {user, password, key, client});
            // The response carries one value, already deserialized to the method's return type.
            return ((bool)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace="http://www.syrotro.net/synchro", ResponseNamespace="http://www.syrotro.net/synchro", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string getCourses() {
            // With no arguments the request is an empty wrapper element.
            object[] results = this.Invoke("getCourses", new object[0]);
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace="http://www.syrotro.net/synchro", ResponseNamespace="http://www.syrotro.net/synchro", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string ValidateCourses(string xml) {
            // The XML goes as the escaped text of one string element, not as nested elements, and
            // the answer comes back the same way.
            object[] results = this.Invoke("ValidateCourses", new object[] {xml});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace="http://www.syrotro.net/synchro", ResponseNamespace="http://www.syrotro.net/synchro", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string SendReceiveCourses(string xml) {
            // Same exchange as ValidateCourses: one XML string out, one back.
            object[] results = this.Invoke("SendReceiveCourses", new object[] {xml});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace="http://www.syrotro.net/synchro", ResponseNamespace="http://www.syrotro.net/synchro", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string SendReceivePageContent(string xml) {
            object[] results = this.Invoke("SendReceivePageContent", new object[] {xml});
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("", RequestNamespace="http://www.syrotro.net/synchro", ResponseNamespace="http://www.syrotro.net/synchro", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string SendReceiveItems(string xml) {
            object[] results = this.Invoke("SendReceiveItems", new object[] {xml});
            return ((string)(results[0]));
        }
    }
}
