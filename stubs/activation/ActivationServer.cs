// Stand-in for the activation server, which can't be had here. It listens on 127.0.0.1, is reached
// as the program's web proxy (e.g. http_proxy=http://127.0.0.1:<port> under Mono), and refuses
// every activation and deactivation: no licence passes.
//
//   mono ActivationServer.exe <port>
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class ActivationServer
{
    public static void Main(string[] args)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("Activation server stand-in on 127.0.0.1:{0}: refuses every request", args[0]);
        byte[] refusal = Encoding.ASCII.GetBytes("HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                // The request is read up to the end of its headers; its body is not looked at.
                for (int b, crlf = 0; crlf < 4 && (b = stream.ReadByte()) >= 0; )
                    crlf = (b == '\r' || b == '\n') ? crlf + 1 : 0;
                stream.Write(refusal, 0, refusal.Length);
            }
        }
    }
}
