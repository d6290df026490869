using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// An HTTP server of the test on 127.0.0.1:18765 (the port App.config names): it answers every
/// request with Estado, Cuerpo and Headers as they are set at that moment, and keeps what it got.
/// </summary>
public sealed class Escucha : IDisposable
{
    public const string Url = "http://127.0.0.1:18765";
    public int Estado = 200;
    public string Cuerpo = "";
    public string Tipo = "application/json";
    public Dictionary<string, string> Headers = new Dictionary<string, string>();
    public readonly List<(string metodo, string ruta, NameValueCollection headers, string cuerpo)> Recibidas = new List<(string, string, NameValueCollection, string)>();
    private readonly HttpListener l = new HttpListener();

    public Escucha()
    {
        l.Prefixes.Add(Url + "/");
        l.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext c = l.GetContext();
                    lock (Recibidas) Recibidas.Add((c.Request.HttpMethod, c.Request.Url.PathAndQuery, c.Request.Headers, new StreamReader(c.Request.InputStream).ReadToEnd()));
                    c.Response.StatusCode = Estado;
                    c.Response.ContentType = Tipo;
                    foreach (var h in Headers) c.Response.AddHeader(h.Key, h.Value);
                    byte[] b = Encoding.UTF8.GetBytes(Cuerpo);
                    c.Response.OutputStream.Write(b, 0, b.Length);
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    public void Dispose() { l.Close(); }
}
