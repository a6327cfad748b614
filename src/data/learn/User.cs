/*
 * Holds one learner's account record and finds that learner's data directory under the roaming
 * application-data folder. The XML constructor and save read and write the same four attributes:
 * name, login, password and guid. newUILanguage is never written and starts at -1 in both
 * constructors, so it lasts only for the running session. dataPath joins SystemDataPath with the
 * login.
 */
using System;
using System.IO;
using System.Xml;
using DORDANOR.data;

namespace DORDANOR.data.learn
{
    [Serializable]
    public class User
    {
        #region constants
        
        public const string XML_TAG = "user";
        
        #endregion
        
        #region attributes
        
        public string fullName; // the user's full name
        public string login;    // login for machine | subdirectory to the Xml data
        public string password;
        public int newUILanguage;   // the system local to switch to after next restart
        private string _guid;
        
        /// <summary>
        /// Set after the first dataPath read, so the Directory.Exists check and the creation run
        /// once per instance, even if login changes afterwards.
        /// </summary>
        private bool dataPathChecked;

        #endregion

        #region properties
        public string guid {
            get { return this._guid; }
        } // P:guid
        public string dataPath {
            get {
                // Path.Combine throws when login is null, which happens for a user read from XML
                // without a login attribute.
                string path = Path.Combine(User.SystemDataPath, this.login);
                if (!this.dataPathChecked) {
                    if (!Directory.Exists(path)) {
                        Directory.CreateDirectory(path);
                    }
                    this.dataPathChecked = true;
                }
                return path;
            }
        } // dataPath
        #endregion
        
        #region methods
        public static string SystemDataPath {
            get {
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                // CompanyName and ProductName come from the entry assembly's attributes, so the
                // result is ApplicationData, then the company folder, then the product folder.
                path = System.IO.Path.Combine(path, System.Windows.Forms.Application.CompanyName);
                path = System.IO.Path.Combine(path, System.Windows.Forms.Application.ProductName);
                return path;
            }
        }

        public User () {
            this._guid = Guid.NewGuid().ToString();
            this.newUILanguage = -1; // no diffrences to the current setting please
        } // constructor

        public User (XmlNodeReader node) {
            this.fullName = node.GetAttribute("name");
            this.login = node.GetAttribute("login");
            this.password = node.GetAttribute("password");
            this._guid = node.GetAttribute("guid");
            this.newUILanguage = -1; // no diffrences to the current setting please

            // GetAttribute returns null for a missing attribute, so a record without a guid gets a
            // fresh one, and save writes it out the next time.
            if (null == this._guid) this._guid = Guid.NewGuid().ToString();
        } // constructor
        
        public void save (XmlWriter xml) {
            xml.WriteStartElement(User.XML_TAG);
            xml.WriteAttributeString("name", this.fullName);
            xml.WriteAttributeString("login", this.login);
            xml.WriteAttributeString("password", this.password);
            xml.WriteAttributeString("guid", this._guid);
            xml.WriteEndElement();
        } // save

        /// <summary>
        /// A value of -1 means no pending change, so the answer is then false. For example,
        /// newUILanguage 9 with lang 7 gives true, and 7 with 7 gives false.
        /// </summary>
        public bool isLangDiffrent (int lang) {
            return (this.newUILanguage != -1) && (this.newUILanguage != lang);
        } // isLangDiffrent
        #endregion
    } // User
} // namespace DORDANOR.data.learn
