/*
 * Runs the REST client from FabricaWebService against Escucha, a server the test starts. Its
 * Cuerpo, Estado and Headers set the reply, and Recibidas records each request in arrival order.
 * Sistema stores an integration row with its gen_config settings and rereads it. Headers passes
 * that row to f_dic_obtenerHeadersAutenticacion, which returns the headers plus an out token.
 * Assertions index Recibidas by position, so the order of calls within a test matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using capadatos.samm_datos;
using renrevan;
using Xunit;

/// <summary>Outbound REST calls and the authentication headers of an integration system, against the test's own server.</summary>
public class WebServiceRestTests
{
    /// <summary>
    /// Each fact gets its own database, so integration rows and settings never carry over between
    /// tests.
    /// </summary>
    public WebServiceRestTests() { BaseDatos.Nueva(); }

    /// <summary>An integration row of company 01 (stored and read back) and its gen_config settings.</summary>
    private static syn_sistemaIntegrar Sistema(enu_tipoAutenticacion tipo, string codigo = "X", string token = null, params (string config, string valor)[] ajustes)
    {
        // Every system logs in as ana with x1 by POST to the server's /login?v=2, and that query
        // string enters the OAuth 1.0 signature.
        var s = new syn_sistemaIntegrar(1) { a_int_id_tipoAutenticacion = (int)tipo, a_str_sistemaIntegrar_codigo = codigo, a_str_urlAutenticar = Escucha.Url + "/login?v=2", a_str_metodoAutenticar = "POST", a_str_usuario = "ana", a_str_clave = "x1", a_str_token = token, a_str_estructuraResponseAutenticar = "PlantillaBearer.json" };
        // f_strInsertar returns an empty string on success. Each setting is tied to the row
        // through a_int_idObjeto under the module syn_sistemaIntegrar.
        Assert.Equal("", s.f_strInsertar("lic", "01"));
        foreach (var a in ajustes)
            Assert.Equal("", new gen_config(1) { a_str_modulo = "syn_sistemaIntegrar", a_str_config = a.config, a_str_valor = a.valor, a_int_idObjeto = s.a_int_id }.f_strInsertar("lic", "01"));
        // Rereading by id makes the headers come from what was stored rather than from the object
        // built here.
        return new syn_sistemaIntegrar(s.a_int_id, 1);
    }

    private static IDictionary<string, string> Headers(syn_sistemaIntegrar s, out string token)
    {
        return FabricaWebService.f_obtenerWebServiceRest().f_dic_obtenerHeadersAutenticacion(s, out token);
    }

    [Fact]
    public void GetPostYErrores()
    {
        IWebServiceRest ws = FabricaWebService.f_obtenerWebServiceRest();
        // The reply carries both filename and filename*, and the expected résumé.zip shows that
        // filename* is preferred.
        using (var srv = new Escucha { Cuerpo = "hola", Headers = { ["Content-Disposition"] = "attachment; filename=\"a b.zip\"; filename*=UTF-8''r%C3%A9sum%C3%A9.zip" } })
        {
            ws.f_consumirServicio("GET", Escucha.Url + "/datos?q=1", "", new Dictionary<string, string> { ["x-prueba"] = "1" });
            Assert.True(ws.m_bol_consumoExitoso);
            // The reply is exposed as text and as raw bytes, both hola here.
            Assert.Equal((WebExceptionStatus.Success, "hola", "hola"), (ws.m_wes_status, ws.m_str_bodyResponse, Encoding.UTF8.GetString(ws.m_bte_contenidoRespuesta)));
            Assert.Equal("résumé.zip", ws.f_str_obtenerNombreArchivo());
            Assert.Equal(("GET", "/datos?q=1", "1"), (srv.Recibidas[0].metodo, srv.Recibidas[0].ruta, srv.Recibidas[0].headers["x-prueba"]));

            srv.Headers["Content-Disposition"] = "attachment; filename=\"informe 2.pdf\"";
            // The Test variant sends the body as JSON with a UTF-8 content type, and the plain
            // filename keeps its space.
            ws.f_consumirServicioTest("POST", Escucha.Url + "/datos", "{\"a\":1}");
            Assert.Equal("informe 2.pdf", ws.f_str_obtenerNombreArchivo());
            Assert.Equal(("POST", "{\"a\":1}", "application/json; charset=utf-8"), (srv.Recibidas[1].metodo, srv.Recibidas[1].cuerpo, srv.Recibidas[1].headers["Content-Type"]));

            // An error status keeps the partner's body but the call fails; a header HttpWebRequest reserves fails before sending.
            srv.Estado = 404; srv.Cuerpo = "{\"error\":\"no existe\"}"; srv.Headers.Clear();
            // Headers were cleared, so the 404 reply has no file name.
            ws.f_consumirServicio("GET", Escucha.Url + "/otro", "");
            Assert.Equal((false, WebExceptionStatus.ProtocolError, "{\"error\":\"no existe\"}"), (ws.m_bol_consumoExitoso, ws.m_wes_status, ws.m_str_bodyResponse));
            Assert.Null(ws.f_str_obtenerNombreArchivo());
            ws.f_consumirServicio("GET", Escucha.Url + "/otro", "", new Dictionary<string, string> { ["Content-Type"] = "text/plain" });
            Assert.Equal((false, WebExceptionStatus.UnknownError, null), (ws.m_bol_consumoExitoso, ws.m_wes_status, ws.m_str_bodyResponse));
            // The reserved-header call never reached the server, so only the GET, the POST and the
            // 404 GET were recorded.
            Assert.Equal(3, srv.Recibidas.Count);
        }
        // Nobody listening: no response, and the body of the earlier call is cleared.
        ws.f_consumirServicio("GET", Escucha.Url + "/otro", "");
        Assert.Equal((false, WebExceptionStatus.ConnectFailure, null, null), (ws.m_bol_consumoExitoso, ws.m_wes_status, ws.m_str_bodyResponse, ws.m_bte_contenidoRespuesta));
    }

    [Fact]
    public void HeadersSinLlamadaDeAutenticacion()
    {
        // Without any call, Basic returns Basic followed by the same value given back as the
        // token.
        Assert.Equal("Basic YW5hOngx", Headers(Sistema(enu_tipoAutenticacion.Basic), out string token)["Authorization"]);
        Assert.Equal("YW5hOngx", token);
        // a_str_token holds a JSON object mapping header names to values, and the out token is Ok.
        // An empty object or text that is not JSON throws.
        Assert.Equal("abc", Headers(Sistema(enu_tipoAutenticacion.ApiKey, token: "{\"x-api-key\":\"abc\"}"), out token)["x-api-key"]);
        Assert.Equal("Ok", token);
        Assert.StartsWith("No se encuentran configurados", Assert.Throws<Exception>(() => Headers(Sistema(enu_tipoAutenticacion.ApiKey, token: "{}"), out token)).Message);
        Assert.StartsWith("Error al deserializar", Assert.Throws<Exception>(() => Headers(Sistema(enu_tipoAutenticacion.ApiKey, token: "x-api-key"), out token)).Message);
        // An unknown type yields no headers and an empty token.
        Assert.Empty(Headers(Sistema((enu_tipoAutenticacion)99), out token));
        Assert.Equal("", token);

        // OAuth 1.0: the signature is checked against the base string of RFC 5849 built here from the header's own parameters.
        string oauth = Headers(Sistema(enu_tipoAutenticacion.OAuth_10, ajustes: new[] { ("accessToken", "tk"), ("tokenSecret", "ts"), ("realm", "123_SB1"), ("signatureMethod", "HMAC-SHA256") }), out token)["Authorization"];
        Assert.Equal(oauth, token);
        Assert.StartsWith("OAuth realm=\"123_SB1\", oauth_consumer_key=\"ana\"", oauth);
        // Substring(6) drops the OAuth prefix and its space, then each name="value" pair is split
        // and unescaped.
        var p = oauth.Substring(6).Split(new[] { ", " }, StringSplitOptions.None).Select(x => x.Split('=')).ToDictionary(x => x[0], x => Uri.UnescapeDataString(x[1].Trim('"')));
        Assert.Equal(("tk", "HMAC-SHA256", "1.0"), (p["oauth_token"], p["oauth_signature_method"], p["oauth_version"]));
        // realm is left out because only oauth_ parameters other than the signature join the URL's
        // v=2, all sorted ordinally.
        string parametros = string.Join("&", p.Where(x => x.Key.StartsWith("oauth_") && x.Key != "oauth_signature").Select(x => x.Key + "=" + x.Value).Concat(new[] { "v=2" }).OrderBy(x => x, StringComparer.Ordinal));
        // The base string joins the method, the URL without its query and the parameters, each
        // escaped.
        string base_ = "POST&" + Uri.EscapeDataString(Escucha.Url + "/login") + "&" + Uri.EscapeDataString(parametros);
        // The HMAC key is the consumer secret x1 and the token secret ts joined by &.
        Assert.Equal(Convert.ToBase64String(new HMACSHA256(Encoding.ASCII.GetBytes("x1&ts")).ComputeHash(Encoding.ASCII.GetBytes(base_))), p["oauth_signature"]);
        // RSA-SHA1 is refused with the OAuth 1.0 prefix.
        Assert.StartsWith("Fallo Auth OAuth 1.0: ", Assert.Throws<Exception>(() => Headers(Sistema(enu_tipoAutenticacion.OAuth_10, ajustes: ("signatureMethod", "RSA-SHA1")), out token)).Message);

        // OAuth 2.0 (ADAL): a setting missing, and an authority that is not https, fail before any call.
        Assert.StartsWith("Fallo Auth OAuth 2.0: ", Assert.Throws<Exception>(() => Headers(Sistema(enu_tipoAutenticacion.OAuth_20, ajustes: ("clientId", "c")), out token)).Message);
        Assert.Contains("https", Assert.Throws<Exception>(() => Headers(Sistema(enu_tipoAutenticacion.OAuth_20, ajustes: new[] { ("clientId", "c"), ("clientSecret", "s"), ("resource", "r") }), out token)).Message);
    }

    [Fact]
    public void HeadersConLlamadaDeAutenticacion()
    {
        // The server answers every login with this same JSON body.
        using (var srv = new Escucha { Cuerpo = "{\"token\":\"abc123\",\"expira\":60}" })
        {
            // Bearer: the login goes out, then the token template is read through HttpContext.Current, which
            // only a web request has (README, "Compiled and joined, but not run here").
            Assert.Throws<NullReferenceException>(() => Headers(Sistema(enu_tipoAutenticacion.Bearer), out string token));
            Assert.Throws<NullReferenceException>(() => Headers(Sistema(enu_tipoAutenticacion.Bearer, "SIIGO"), out string token));
            Assert.Throws<NullReferenceException>(() => Headers(Sistema(enu_tipoAutenticacion.BearerByHeader), out string token));
            // The first three recorded requests are the Bearer logins. The default sends username
            // and password in a JSON body, SIIGO sends access_key, and BearerByHeader puts the
            // credentials in headers with an empty body.
            var cuerpo = Newtonsoft.Json.Linq.JObject.Parse(srv.Recibidas[0].cuerpo);
            Assert.Equal(("POST", "/login?v=2", "ana", "x1"), (srv.Recibidas[0].metodo, srv.Recibidas[0].ruta, (string)cuerpo["username"], (string)cuerpo["password"]));
            Assert.Equal("x1", (string)Newtonsoft.Json.Linq.JObject.Parse(srv.Recibidas[1].cuerpo)["access_key"]);
            Assert.Equal(("ana", "x1", ""), (srv.Recibidas[2].headers["username"], srv.Recibidas[2].headers["password"], srv.Recibidas[2].cuerpo));

            // SAP Business One: the session id of the login response goes into the cookie.
            srv.Cuerpo = "{\"SessionId\":\"s-1\",\"Version\":\"10\"}";
            // Cookie_Based posts CompanyDB from its settings, reads the field named by
            // SessionField and returns that value as the token.
            Assert.Equal("B1SESSION=s-1; ROUTEID=.node1", Headers(Sistema(enu_tipoAutenticacion.Cookie_Based, ajustes: new[] { ("CompanyDB", "SBO_PRUEBA"), ("SessionField", "SessionId") }), out string sesion)["Cookie"]);
            Assert.Equal("s-1", sesion);
            Assert.Equal("SBO_PRUEBA", (string)Newtonsoft.Json.Linq.JObject.Parse(srv.Recibidas[3].cuerpo)["CompanyDB"]);

            // With a 401 reply, both login styles throw with their own prefixes.
            srv.Estado = 401;
            Assert.StartsWith("Fallo Auth Bearer: ", Assert.Throws<Exception>(() => Headers(Sistema(enu_tipoAutenticacion.BearerByHeader), out sesion)).Message);
            Assert.StartsWith("Fallo Auth Cookie-Based: ", Assert.Throws<Exception>(() => Headers(Sistema(enu_tipoAutenticacion.Cookie_Based), out sesion)).Message);
        }
    }
}
