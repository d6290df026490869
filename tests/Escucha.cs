using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// An HTTP server of the test on 127.0.0.1:18765 (the port App.config names): it answers every
/// request with Estado, Cuerpo and Headers as they are set at that moment, and keeps what it got.
/// It works on a plain socket and a thread of its own (Mono's HttpListener stalls now and then
/// when the test process has run other tests).
/// </summary>
public sealed class Escucha : IDisposable
{
    public const string Url = "http://127.0.0.1:18765";
    public int Estado = 200;
    public string Cuerpo = "";
    public string Tipo = "application/json";
    public Dictionary<string, string> Headers = new Dictionary<string, string>();
    public readonly List<(string metodo, string ruta, NameValueCollection headers, string cuerpo)> Recibidas = new List<(string, string, NameValueCollection, string)>();
    private readonly TcpListener l = new TcpListener(IPAddress.Loopback, 18765);
    private readonly List<TcpClient> clientes = new List<TcpClient>();

    public Escucha()
    {
        l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        l.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient c = l.AcceptTcpClient();
                    lock (clientes) clientes.Add(c);
                    new Thread(() => Atender(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    // Requests of one connection, one after the other, until the client closes it (keep-alive).
    private void Atender(TcpClient c)
    {
        try
        {
            using (c)
            {
                NetworkStream s = c.GetStream();
                for (string linea = Linea(s); linea != ""; linea = Linea(s))
                {
                    string[] inicio = linea.Split(' ');
                    var headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
                    for (string h = Linea(s); h != ""; h = Linea(s)) headers.Add(h.Substring(0, h.IndexOf(':')), h.Substring(h.IndexOf(':') + 1).Trim());
                    if (headers["Expect"] == "100-continue") s.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
                    byte[] cuerpo = new byte[int.Parse(headers["Content-Length"] ?? "0")];
                    for (int n = 0; n < cuerpo.Length; n += s.Read(cuerpo, n, cuerpo.Length - n)) { }
                    lock (Recibidas) Recibidas.Add((inicio[0], inicio[1], headers, Encoding.UTF8.GetString(cuerpo)));
                    byte[] b = Encoding.UTF8.GetBytes(Cuerpo);
                    var r = new StringBuilder($"HTTP/1.1 {Estado} X\r\nContent-Type: {Tipo}\r\nContent-Length: {b.Length}\r\n");
                    foreach (var h in Headers) r.Append($"{h.Key}: {h.Value}\r\n");
                    byte[] cabecera = Encoding.UTF8.GetBytes(r.Append("\r\n").ToString());
                    s.Write(cabecera, 0, cabecera.Length);
                    s.Write(b, 0, b.Length);
                }
            }
        }
        catch (Exception) { }
    }

    private static string Linea(Stream s)
    {
        var b = new List<byte>();
        for (int c = s.ReadByte(); c >= 0 && c != '\n'; c = s.ReadByte()) if (c != '\r') b.Add((byte)c);
        return Encoding.UTF8.GetString(b.ToArray());
    }

    public void Dispose()
    {
        l.Stop();
        lock (clientes) clientes.ForEach(c => c.Close());
    }
}
