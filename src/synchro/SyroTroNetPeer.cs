/*
 * Wraps a SOAP web-service proxy for course synchronization and meters each exchange in a shared
 * UserLog. Each call adds a byte count for the request before invoking the proxy and one for the
 * reply afterwards: the escaped payload length plus fixed header sizes. GetCourses logs in first,
 * and the proxy's cookie container keeps the session cookie for later calls on the same peer. The
 * constructor also installs a process-wide certificate check and turns off the 100-continue
 * handshake for the service endpoint.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using DORDANOR.data;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using DORDANOR.data.registry;

namespace DORDANOR.synchro
{
    class SyroTroNetPeer : IPeer
    {
        /// <summary>
        /// Fixed per-message overheads added to each byte count, once for the request and once for
        /// the reply, rather than measured from actual traffic.
        /// </summary>
        private const int HTTP_HEADER_SIZE = 300;
        private const int SOAP_HEADER_SIZE = 333;

        /// <summary>
        /// Static, so only the first peer constructed assigns the callback to the process-wide
        /// ServicePointManager.
        /// </summary>
        private static bool certificateCallback;
        private UserLog userLog;

        public string Url { get { return this.smnet.Url; } }

        /// <summary>
        /// Reads the JSESSIONID cookie that the server set on the proxy's cookie container;
        /// Cookie.ToString gives it as name=value, not the bare value.
        /// </summary>
        public string SessionId {
            get {
                CookieCollection cookies =
                        this.smnet.CookieContainer.GetCookies(new Uri(this.smnet.Url));
                return cookies["JSESSIONID"].ToString();
            }
        }

        private DORDANOR.SyroTroNet.SynchroPOJOService smnet; //WS reference

        public SyroTroNetPeer(UserLog userLog) {
            if(!certificateCallback) {
                certificateCallback = true;
                ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
            }
            this.userLog = userLog;
            this.smnet = new DORDANOR.SyroTroNet.SynchroPOJOService();
            // A fresh cookie container lets the proxy keep the session cookie from the login and
            // send it back on each later call.
            this.smnet.CookieContainer = new CookieContainer();
            this.smnet.Proxy = WebRequest.DefaultWebProxy;
            ServicePoint p = ServicePointManager.FindServicePoint(
                    new Uri(this.smnet.Url), this.smnet.Proxy);
            // When this is on, .NET sends an Expect: 100-continue header and waits for an interim
            // reply before posting the body. Turning it off on the ServicePoint shared by requests
            // to this host sends the body at once.
            if (p.Expect100Continue) {
                p.Expect100Continue = false;
            }
        }

        /// <summary>
        /// Get information about all user courses registered at the synchronization server.
        /// </summary>
        public List<Course> GetCourses() {
            UserOptionsFile f= Reg.personal;
            DateTime timeStart = DateTime.Now;

            string data = string.Empty;
            bool loggedIn = false;

            try {
                this.userLog.bytesSent += f.smnetUsername.Length + f.smnetPassword.Length;
                this.userLog.bytesSent += HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;
                if (!loggedIn) {
                    // Client identification passed to login2, built from the OS version and the
                    // application's product version.
                    string xclient = string.Format(
                            "SMUX {0} {1}",
                            Environment.OSVersion.Version,
                            Application.ProductVersion);
                    loggedIn = this.smnet.login2(f.smnetUsername, f.smnetPassword, "", xclient);
                }
                if (loggedIn) {
                    data= this.smnet.getCourses();
                }
                else {
                    Txt.log("www.sync-service.example login failed!");
                }
            } catch(SoapException e) {
                Txt.log("General exception: ", e.Message);
                loggedIn = false;
            } catch(System.InvalidOperationException e) {
                Txt.log("www.sync-service.example login failed!", e.Message);
                loggedIn = false;
            } catch(Exception e) {
                Txt.logException(e);
                loggedIn = false;
            }
            if (!loggedIn) {
                // Failed logins and exceptions yield null, while a successful login with an empty
                // reply yields an empty list, so callers can tell them apart.
                return null;
            }

            List<Course> courses = new List<Course>();
            if (data.Length > 0) {

                courses = Utils.ParseCourseXML(data);
            }

            // Elapsed time and received bytes are recorded only after a successful login, because
            // the early return above skips them.
            this.userLog.totalTime += (DateTime.Now - timeStart);
            this.userLog.bytesReceived += Utils.GetEscapedLen(data) + HTTP_HEADER_SIZE
                    + SOAP_HEADER_SIZE;

            return courses;
        }

        /// <summary>
        /// List the courses accessible by this user to be synchronized and those
        /// that are not - along with the URLs where they can be downloaded.
        /// </summary>
        /// <returns>List of valid courses on the server.</returns>
        public List <string> ValidateCourses(string xml) {
            DateTime timeStart = DateTime.Now;

            // Request bytes are counted before the call, so if the service throws, the reply bytes
            // and elapsed time are never added.
            this.userLog.bytesSent += Utils.GetEscapedLen(xml) + HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;

            string c = this.smnet.ValidateCourses(xml);

            List<string> courses = new List<string>();
            if (xml.Length > 0) {

                courses = Utils.ParseValidatedCourseXML(c);
            }

            this.userLog.totalTime += (DateTime.Now - timeStart);
            this.userLog.bytesReceived += Utils.GetEscapedLen(c) + HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;

            return courses;
        }

        public string SendReceiveCourses(string xml) {
            // Unlike GetCourses and ValidateCourses, the send/receive calls update only the byte
            // counters, not totalTime, and return the server's reply unparsed.
            this.userLog.bytesSent += Utils.GetEscapedLen(xml) + HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;

            string c = this.smnet.SendReceiveCourses(xml);

            this.userLog.bytesReceived += Utils.GetEscapedLen(c) + HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;

            return c;
        }

        public string SendReceivePageContent(string xml, BackgroundWorker backgroundWorker) {
            this.userLog.bytesSent += Utils.GetEscapedLen(xml) + HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;

            string c = this.smnet.SendReceivePageContent(xml);

            this.userLog.bytesReceived += Utils.GetEscapedLen(c) + HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;

            return c;
        }

        public string SendReceiveItems(string xml, BackgroundWorker backgroundWorker) {
            this.userLog.bytesSent += Utils.GetEscapedLen(xml) + HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;

            string c = this.smnet.SendReceiveItems(xml);

            this.userLog.bytesReceived += Utils.GetEscapedLen(c) + HTTP_HEADER_SIZE + SOAP_HEADER_SIZE;

            return c;
        }

        public UserLog GetUserLog() {
            return this.userLog;
        }

        /// <summary>
        /// Accepts the server certificate only when it passes the standard validation.
        /// </summary>
        private bool ServerCertificateValidationCallback(object sender, X509Certificate certificate,
                X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
