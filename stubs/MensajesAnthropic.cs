// STAND-IN for the Anthropic Messages API (POST {BaseUrl}/v1/messages), which can't be had here. A small
// HTTP server on 127.0.0.1 (plain socket, a thread of its own) that the tests start; the setting
// AI.ClasificadorCaso.BaseUrl points at it. It answers in the API's response shape (id, type, role, model,
// content[{type:text,text}], stop_reason, usage) as a model following the triage prompt would: from the
// prompt it got it takes the consultants listed one a line as "id|nombre|usuario" and answers, inside a
// ```json fence, a priority (ALTA when the text speaks of something urgent or stopped, else MEDIA), the
// first consultant listed, a reasoning and an orientation. With no consultant listed it answers in plain
// words (no JSON). A request without x-api-key gets the API's 401 error; one without model, max_tokens or
// messages its 400 error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;

namespace stubs
{
    /// <summary>The Messages API stand-in on 127.0.0.1:p_int_puerto, until disposed.</summary>
    public sealed class MensajesAnthropic : IDisposable
    {
        private readonly TcpListener a_tcp;
        private readonly JavaScriptSerializer a_jss = new JavaScriptSerializer();
        private int a_int_respuestas;

        public MensajesAnthropic(int p_int_puerto)
        {
            a_tcp = new TcpListener(IPAddress.Loopback, p_int_puerto);
            a_tcp.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            a_tcp.Start();
            new Thread(fp_s_atender) { IsBackground = true }.Start();
        }

        private void fp_s_atender()
        {
            try
            {
                while (true)
                {
                    using (TcpClient t_tcp = a_tcp.AcceptTcpClient())
                    {
                        NetworkStream t_str = t_tcp.GetStream();
                        string[] t_strV_inicio = fp_str_linea(t_str).Split(' ');
                        var t_dic_encabezados = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        for (string h = fp_str_linea(t_str); h != ""; h = fp_str_linea(t_str)) t_dic_encabezados[h.Substring(0, h.IndexOf(':'))] = h.Substring(h.IndexOf(':') + 1).Trim();
                        string t_str_largo;
                        byte[] t_byt_cuerpo = new byte[t_dic_encabezados.TryGetValue("Content-Length", out t_str_largo) ? int.Parse(t_str_largo) : 0];
                        for (int n = 0; n < t_byt_cuerpo.Length; n += t_str.Read(t_byt_cuerpo, n, t_byt_cuerpo.Length - n)) { }
                        int t_int_estado;
                        string t_str_respuesta = fp_str_responder(t_strV_inicio, t_dic_encabezados, Encoding.UTF8.GetString(t_byt_cuerpo), out t_int_estado);
                        byte[] t_byt_respuesta = Encoding.UTF8.GetBytes(t_str_respuesta);
                        byte[] t_byt_cabecera = Encoding.ASCII.GetBytes($"HTTP/1.1 {t_int_estado} X\r\nContent-Type: application/json\r\nContent-Length: {t_byt_respuesta.Length}\r\nConnection: close\r\n\r\n");
                        t_str.Write(t_byt_cabecera, 0, t_byt_cabecera.Length);
                        t_str.Write(t_byt_respuesta, 0, t_byt_respuesta.Length);
                    }
                }
            }
            catch (Exception) { }
        }

        private string fp_str_responder(string[] p_strV_inicio, Dictionary<string, string> p_dic_encabezados, string p_str_cuerpo, out int p_int_estado)
        {
            if (p_strV_inicio.Length < 2 || p_strV_inicio[0] != "POST" || !p_strV_inicio[1].EndsWith("/v1/messages"))
                return fp_str_error(p_int_estado = 404, "not_found_error", "Not found");
            // Only the presence of x-api-key is checked, so any value passes and a missing
            // anthropic-version header is accepted; the real Messages API rejects an unknown key
            // with 401 and requires that header.
            if (!p_dic_encabezados.ContainsKey("x-api-key"))
                return fp_str_error(p_int_estado = 401, "authentication_error", "x-api-key header is required");
            Dictionary<string, object> t_dic_solicitud;
            try { t_dic_solicitud = a_jss.Deserialize<Dictionary<string, object>>(p_str_cuerpo); }
            catch (Exception) { t_dic_solicitud = null; }
            // Only checks that these fields are present. The real API also checks their types and
            // values, such as message roles and a positive max_tokens.
            if (t_dic_solicitud == null || !t_dic_solicitud.ContainsKey("model") || !t_dic_solicitud.ContainsKey("max_tokens") || !(t_dic_solicitud.ContainsKey("messages") && t_dic_solicitud["messages"] is ArrayList))
                return fp_str_error(p_int_estado = 400, "invalid_request_error", "model, max_tokens and messages are required");

            // The text of every content block of every message.
            var t_sb_texto = new StringBuilder();
            // Only the messages are read, so a top-level system prompt is ignored. Consultant
            // lines or urgency words sent there go unseen here, whereas the real model receives
            // the system prompt.
            foreach (object t_obj_mensaje in (ArrayList)t_dic_solicitud["messages"])
            {
                object t_obj_contenido = (t_obj_mensaje as Dictionary<string, object>)?["content"];
                if (t_obj_contenido is string) t_sb_texto.AppendLine((string)t_obj_contenido);
                else if (t_obj_contenido is ArrayList)
                    foreach (object t_obj_bloque in (ArrayList)t_obj_contenido)
                        if (t_obj_bloque is Dictionary<string, object> b && b.ContainsKey("text")) t_sb_texto.AppendLine(Convert.ToString(b["text"]));
            }
            string t_str_texto = t_sb_texto.ToString();
            List<string[]> t_lst_consultores = Regex.Matches(t_str_texto, @"^(\d+)\|([^|\r\n]*)\|([^|\r\n]*)\r?$", RegexOptions.Multiline)
                .Cast<Match>().Select(m => new[] { m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value }).ToList();

            string t_str_salida;
            if (t_lst_consultores.Count == 0)
                t_str_salida = "No encuentro consultores en la lista para asignar esta solicitud; por favor envíe la lista de consultores disponibles.";
            else
            {
                bool t_bol_urgente = Regex.IsMatch(t_str_texto, "urgente|detenid|parad|no funciona", RegexOptions.IgnoreCase);
                string[] t_strV_consultor = t_lst_consultores[0];
                t_str_salida = "```json\n" + a_jss.Serialize(new Dictionary<string, object>
                {
                    { "priority", t_bol_urgente ? "ALTA" : "MEDIA" },
                    { "reasoning", t_bol_urgente ? "La solicitud describe un servicio detenido o urgente." : "La solicitud no describe un servicio detenido." },
                    { "assigned_id", int.Parse(t_strV_consultor[0]) },
                    { "assigned_user", t_strV_consultor[2] },
                    { "orientation", "Asignar a " + t_strV_consultor[1] + ": revisar la solicitud y contactar al solicitante." }
                }) + "\n```";
            }

            p_int_estado = 200;
            // The usage figures are characters divided by four plus one, not the tokenizer counts
            // the real API reports.
            return a_jss.Serialize(new Dictionary<string, object>
            {
                { "id", "msg_stand_in_" + Interlocked.Increment(ref a_int_respuestas) },
                { "type", "message" },
                { "role", "assistant" },
                { "model", t_dic_solicitud["model"] },
                { "content", new[] { new Dictionary<string, object> { { "type", "text" }, { "text", t_str_salida } } } },
                { "stop_reason", "end_turn" },
                { "stop_sequence", null },
                { "usage", new Dictionary<string, object> { { "input_tokens", t_str_texto.Length / 4 + 1 }, { "output_tokens", t_str_salida.Length / 4 + 1 } } }
            });
        }

        private string fp_str_error(int p_int_estado, string p_str_tipo, string p_str_mensaje)
        {
            return a_jss.Serialize(new Dictionary<string, object> { { "type", "error" }, { "error", new Dictionary<string, object> { { "type", p_str_tipo }, { "message", p_str_mensaje } } } });
        }

        private static string fp_str_linea(Stream p_str)
        {
            var t_lst_bytes = new List<byte>();
            for (int c = p_str.ReadByte(); c >= 0 && c != '\n'; c = p_str.ReadByte()) if (c != '\r') t_lst_bytes.Add((byte)c);
            return Encoding.UTF8.GetString(t_lst_bytes.ToArray());
        }

        public void Dispose() { a_tcp.Stop(); }
    }
}
