/*
 * Builds an XML update request holding login, password, application type and program version,
 * encrypts it, posts it to the update endpoint and returns the response body as UTF-8 bytes. send
 * makes a random DES key and encrypts the XML from CreateXMLRequest with it. It then encrypts that
 * key with an RSA public key from the resources and posts both values as Base64 form fields.
 * CreateXMLRequest leaves the root element in node and calls the overridable additionalRequest, so
 * subclasses can append children before the document is serialized. The protected xml, elem, node
 * and text fields are shared with that hook and are only meaningful while it runs.
 */
using System;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Resources;
using DORDANOR.data.learn.plan.interfaces;

namespace DORDANOR.forms.updating
{
    public class UpdateRequest
    {
        /// <summary>
        /// Binds to RtlZeroMemory, which send uses to overwrite the key string's characters in
        /// place once encryption is done.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("KERNEL32.DLL", EntryPoint = "RtlZeroMemory")]
        public static extern bool ZeroMemory(IntPtr Destination, int Length);

        public const String SERVER_URL = "http://update-server.example/smux/";
        public const String UPDATE_SERVLET = "update.php";
        public const String UPDATE_SERVLET_V2 = "update_v5.php";
        public const String DEFAULT_USER = "smux-user";
        public const String DEFAULT_PASSWORD = "smux-password";

        protected XmlDocument xml;
        protected XmlElement elem;
        protected XmlNode node;
        protected XmlText text; 

        public String user;
        public String password;
        public String version;
        public String type;

        public UpdateRequest()
        {
            this.user = UpdateRequest.DEFAULT_USER;
            password = UpdateRequest.DEFAULT_PASSWORD;
            version = Application.ProductVersion;
            type = "full";
        }

        public Byte[] send()
        {
            String returnString;
            // Pinning stops the garbage collector from moving the string, so the address later
            // passed to ZeroMemory is still the key's buffer.
            String key = GenerateKey();
            System.Runtime.InteropServices.GCHandle pinnedObject =
                System.Runtime.InteropServices.GCHandle.Alloc(key,
                System.Runtime.InteropServices.GCHandleType.Pinned);

            String request = CreateXMLRequest();
            Byte[] cipherData = EncryptData(request, key);
            String enkey = CryptKey(key);
            String encipherData = Convert.ToBase64String(cipherData);

            // Strings are UTF-16, so each char takes two bytes: an 8-char key clears 16 bytes.
            // This must run after EncryptData and CryptKey, which both read the key.
            ZeroMemory(pinnedObject.AddrOfPinnedObject(), key.Length * 2);
            pinnedObject.Free();

            try
            {
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(SERVER_URL + UPDATE_SERVLET_V2);
                httpRequest.Proxy = WebRequest.DefaultWebProxy;
                ServicePoint srvPoint = ServicePointManager.FindServicePoint(httpRequest.RequestUri);
                // With this off, the POST body is sent at once instead of waiting for a 100
                // Continue reply from the server.
                if (srvPoint.Expect100Continue == true)
                {
                    srvPoint.Expect100Continue = false;
                }
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/x-www-form-urlencoded";

                StreamWriter requestWriter = new StreamWriter(httpRequest.GetRequestStream());
                requestWriter.AutoFlush = true;
                // passphrase is the RSA-encrypted key and data is the DES ciphertext, both Base64.
                requestWriter.Write("passphrase=" + enkey + "&data=" + encipherData);
                requestWriter.Close();

                HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();

                StreamReader responseReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8);
                returnString = responseReader.ReadToEnd();
                httpResponse.Close();
            }
            catch (Exception e)
            {
               returnString = "<error>update.error.unknown-error</error>";
               throw e;
            }
            // The response is read as UTF-8 text and turned back into UTF-8 bytes for the caller.
            return Encoding.UTF8.GetBytes(returnString);
        }

        private String CreateXMLRequest()
        {
            xml = new XmlDocument();
            xml.PreserveWhitespace = true;

            node = xml.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            xml.AppendChild(node);

            elem = xml.CreateElement("update");
            // AppendChild returns the appended node, so node now holds the update root that later
            // elements and additionalRequest attach to.
            node = xml.AppendChild(elem);

            elem = xml.CreateElement("login");
            text = xml.CreateTextNode( this.user );
            elem.AppendChild(text);
            node.AppendChild(elem);

            elem = xml.CreateElement("password");
            text = xml.CreateTextNode(password);
            elem.AppendChild(text);
            node.AppendChild(elem);

            elem = xml.CreateElement("application-type");
            text = xml.CreateTextNode(type);
            elem.AppendChild(text);
            node.AppendChild(elem);

            elem = xml.CreateElement("program-version");
            text = xml.CreateTextNode(version);
            elem.AppendChild(text);
            node.AppendChild(elem);

            // The hook runs after the four fixed children, so anything it adds comes after
            // program-version.
            additionalRequest();

            return xml.InnerXml;
        }

        protected virtual void additionalRequest()
        {
        }

        /// <summary>
        /// Takes the 8 random key bytes of a new DES provider and clears each byte's high bit, e.g.
        /// 0xC5 becomes 0x45. Every byte is then 7-bit ASCII, so converting to a string and back in
        /// EncryptData returns the same bytes.
        /// </summary>
        private String GenerateKey()
        {
            DESCryptoServiceProvider des = (DESCryptoServiceProvider)DES.Create();
            byte[] keyBytes = des.Key;
            for (int i = 0; i < keyBytes.Length; i++)
            {
                keyBytes[i] &= 0x7F;
            }
            return Encoding.ASCII.GetString(keyBytes);
        }

        private Byte[] EncryptData(String sData, String sKey)
        {
            MemoryStream memStream = new MemoryStream();
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            // The 8-char key gives exactly 8 ASCII bytes, the size DES needs for Key and IV.
            DES.Key = Encoding.ASCII.GetBytes(sKey);
            DES.IV = Encoding.ASCII.GetBytes(sKey);

            ICryptoTransform desEncrypt = DES.CreateEncryptor();
            CryptoStream cryptStream = new CryptoStream(memStream,
                    desEncrypt, CryptoStreamMode.Write);

            byte[] toEncrypt = Encoding.Default.GetBytes(sData);
            cryptStream.Write(toEncrypt, 0, toEncrypt.Length);
            // Closing the CryptoStream writes the final padded block, so memStream is only
            // complete after this.
            cryptStream.Close();

            return memStream.ToArray();
        }

        /// <summary>
        /// Loads the RSA public key from its XML resource, encrypts the key's bytes with PKCS#1
        /// v1.5 padding (fOAEP is false) and returns the result as Base64.
        /// </summary>
        private String CryptKey(String key)
        {
            String provider = DORDANOR.Properties.Resources.public_key;
            CspParameters cspParams = new CspParameters(1);
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(cspParams);

            byte[] encKey = Encoding.Default.GetBytes(key);
            RSA.FromXmlString(provider);
            byte[] encryptedKey = RSA.Encrypt(encKey, false);

            return Convert.ToBase64String(encryptedKey);
        }
    }
}
