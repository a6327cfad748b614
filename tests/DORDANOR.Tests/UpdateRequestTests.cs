/*
 * Makes a TcpListener on a loopback port the default web proxy, so the request UpdateRequest.send
 * makes reaches Receive. Receive reads the headers up to the blank line, then exactly
 * Content-Length characters of body, and answers a fixed 200 response with "<ok/>". The body's
 * first field is a passphrase encrypted with RSA. Its matching private key in the stubs folder
 * yields the DES key, which is then used as both key and IV to decrypt the second field. The
 * decrypted request must carry the default login.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using DORDANOR.forms.updating;
using Xunit;

namespace DORDANOR.Tests
{
    public class UpdateRequestTests
    {
        // The request goes out through a proxy on this machine, which keeps its body and answers.
        static string Receive(TcpListener listener)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                int length = 0;
                string line;
                // ReadLine returns an empty string at the blank line that ends the headers; 15 is
                // the length of "Content-Length:".
                while ((line = reader.ReadLine()) != "")
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        length = int.Parse(line.Substring(15).Trim());
                char[] body = new char[length];
                // Read may return fewer characters than asked for, so it is called until the whole
                // body is in.
                for (int read = 0; read < length; )
                    read += reader.Read(body, read, length - read);
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\nConnection: close\r\n\r\n<ok/>");
                stream.Write(answer, 0, answer.Length);
                return new string(body);
            }
        }

        [Fact]
        public async Task RequestKeyOpensWithTheUpdateServersPrivateKey()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Port 0 lets the system pick a free port. The previous proxy is restored in finally,
            // even when an assert fails.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                // Received on another task because send does not return until the answer has been
                // written.
                Task<string> body = Task.Run(() => Receive(listener));
                Assert.Equal("<ok/>", Encoding.UTF8.GetString(new UpdateRequest().send()));

                string[] fields = (await body).Split('&');
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
                rsa.FromXmlString(File.ReadAllText(Path.Combine(dir, "stubs/update/private_key.xml")));
                // false selects PKCS#1 v1.5 padding rather than OAEP.
                byte[] key = rsa.Decrypt(Convert.FromBase64String(fields[0].Substring("passphrase=".Length)), false);

                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] data = Convert.FromBase64String(fields[1].Substring("data=".Length));
                // The decrypted passphrase serves as both the DES key and the IV.
                string request = Encoding.Default.GetString(des.CreateDecryptor(key, key).TransformFinalBlock(data, 0, data.Length));
                Assert.Contains("<login>" + UpdateRequest.DEFAULT_USER + "</login>", request);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                listener.Stop();
            }
        }
    }
}
