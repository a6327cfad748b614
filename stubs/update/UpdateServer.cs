// Stand-in for the program's update server and its download host, which can't be had here.
// It listens on 127.0.0.1 and is reached as the program's web proxy (the machine's setting, e.g.
// http_proxy=http://127.0.0.1:<port> under Mono), so the program's own addresses stay as written.
//
//   mono UpdateServer.exe <port> <folder>
//
// POST .../update_v5.php (or update.php): opens the request's key with private_key.xml, decrypts
// the request and answers with what the folder holds:
//   tutor_<version>.<ext>                       the program; the newest one is offered
//   updater_<version>.exe                       the updater; the newest one is offered
//   <course guid>_<version>[_<required>].zip   a patch of a course that the request names; <patch>.xml
//                                               beside it, if any, gives its sale details (see Update)
// Any other request downloads the folder's file of that name (with Range for resumed downloads).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

public class UpdateServer
{
    private readonly string folder;
    private readonly TcpListener listener;

    public UpdateServer(string folder, int port)
    {
        this.folder = folder;
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    public static void Main(string[] args)
    {
        UpdateServer server = new UpdateServer(args[1], int.Parse(args[0]));
        server.Start();
        Console.WriteLine("Update server stand-in on 127.0.0.1:{0}, serving {1}", server.Port, args[1]);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { } // stopped
        }) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
    }

    private void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            // Request line and headers, read byte by byte so that the body stays in the stream.
            List<string> lines = new List<string>();
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n')
                {
                    if (line.Length == 0) break;
                    lines.Add(line.ToString());
                    line.Length = 0;
                }
                else if (b != '\r') line.Append((char)b);
            }
            if (lines.Count == 0) return;

            int length = 0;
            long from = 0;
            foreach (string header in lines)
            {
                Match m = Regex.Match(header, @"^Content-Length:\s*(\d+)", RegexOptions.IgnoreCase);
                if (m.Success) length = int.Parse(m.Groups[1].Value);
                m = Regex.Match(header, @"^Range:\s*bytes=(\d+)-", RegexOptions.IgnoreCase);
                if (m.Success) from = long.Parse(m.Groups[1].Value);
            }
            byte[] body = new byte[length];
            for (int read = 0; read < length; )
            {
                int n = stream.Read(body, read, length - read);
                if (n <= 0) break;
                read += n;
            }

            string[] request = lines[0].Split(' ');
            string name = Uri.UnescapeDataString(request[1].Substring(request[1].LastIndexOf('/') + 1));
            if (request[0] == "POST" && (name == "update_v5.php" || name == "update.php"))
                Answer(stream, "200 OK", "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(Update(Encoding.ASCII.GetString(body))), 0);
            else if (name.Length > 0 && File.Exists(Path.Combine(folder, name)))
                Answer(stream, from > 0 ? "206 Partial Content" : "200 OK", "application/octet-stream", File.ReadAllBytes(Path.Combine(folder, name)), from);
            else
                Answer(stream, "404 Not Found", "text/plain", Encoding.ASCII.GetBytes("not found"), 0);
        }
    }

    private static void Answer(Stream stream, string status, string type, byte[] data, long from)
    {
        byte[] head = Encoding.ASCII.GetBytes(string.Format(
            "HTTP/1.1 {0}\r\nContent-Type: {1}\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n", status, type, data.Length - from));
        stream.Write(head, 0, head.Length);
        stream.Write(data, (int)from, (int)(data.Length - from));
    }

    /// <summary>Decrypts the request (passphrase=...&amp;data=...) and lists the updates for it.</summary>
    private string Update(string form)
    {
        XmlDocument request = new XmlDocument();
        try
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string field in form.Split('&'))
                fields[field.Substring(0, field.IndexOf('='))] = field.Substring(field.IndexOf('=') + 1);

            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "private_key.xml")));
            byte[] key = rsa.Decrypt(Convert.FromBase64String(fields["passphrase"]), false);
            byte[] data = Convert.FromBase64String(fields["data"]);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            request.LoadXml(Encoding.Default.GetString(des.CreateDecryptor(key, key).TransformFinalBlock(data, 0, data.Length)));
        }
        catch (Exception)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><products><error>update.error.unknown-error</error></products>";
        }

        StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><products>");
        foreach (string product in new[] { "tutor", "updater" })
        {
            string newest = null;
            Version newestVersion = null;
            foreach (string file in Directory.GetFiles(folder, product + "_*"))
            {
                Match m = Regex.Match(Path.GetFileName(file), "^" + product + @"_(\d+(\.\d+)+)\.");
                Version version;
                if (m.Success && Version.TryParse(m.Groups[1].Value, out version) && (newestVersion == null || version > newestVersion))
                {
                    newest = Path.GetFileName(file);
                    newestVersion = version;
                }
            }
            if (newest != null)
                xml.AppendFormat("<{0} version=\"{1}\" path=\"{2}\"/>", product, newestVersion, System.Security.SecurityElement.Escape(newest));
        }

        foreach (XmlNode guid in request.SelectNodes("/update/course-guid"))
        {
            xml.AppendFormat("<course guid=\"{0}\">", System.Security.SecurityElement.Escape(guid.InnerText));
            foreach (string file in Directory.GetFiles(folder, "*.zip"))
            {
                string patch = Path.GetFileName(file);
                Match m = Regex.Match(patch, @"^(.+?)_(\d+)(?:_(\d+))?\.zip$");
                if (!m.Success || !string.Equals(m.Groups[1].Value, guid.InnerText, StringComparison.OrdinalIgnoreCase))
                    continue;
                string checksum;
                using (MD5 md5 = MD5.Create())
                using (FileStream s = File.OpenRead(file))
                    checksum = BitConverter.ToString(md5.ComputeHash(s)).Replace("-", "").ToLowerInvariant();
                // The patch's sale details, where <patch>.xml beside it holds them: an <smdif> element
                // whose attributes (pay, productId) and <info> blocks the answer takes over.
                string attributes = "", details = "";
                if (File.Exists(file + ".xml"))
                {
                    XmlDocument sale = new XmlDocument();
                    sale.Load(file + ".xml");
                    foreach (XmlAttribute attribute in sale.DocumentElement.Attributes)
                        attributes += " " + attribute.OuterXml;
                    details = sale.DocumentElement.InnerXml;
                }
                xml.AppendFormat("<smdif version=\"{0}\" requiredVersion=\"{1}\" path=\"{2}\" size=\"{3}\" checksum=\"{4}\"{5}>{6}</smdif>",
                    m.Groups[2].Value, m.Groups[3].Success ? m.Groups[3].Value : "0", System.Security.SecurityElement.Escape(patch), new FileInfo(file).Length, checksum,
                    attributes, details);
            }
            xml.Append("</course>");
        }
        return xml.Append("</products>").ToString();
    }
}
