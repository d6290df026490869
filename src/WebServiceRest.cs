using Google.Apis.Auth.OAuth2;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace renrevan
{
    /// <summary>
    /// Each call stores its outcome in the properties of this instance, and the authentication
    /// helpers make their own calls on it. Getting headers therefore replaces the results of any
    /// earlier request, and one instance serves one call sequence at a time.
    /// </summary>
    public class WebServiceRest : IWebServiceRest
    {
        /// <summary>
        /// Guarda el cuerpo de la respuesta del servicio CONSUMIDO
        /// </summary>
        public string m_str_bodyResponse { get; set; }

        /// <summary>
        /// Almacena si el consumo del api fue exitoso
        /// </summary>
        public bool m_bol_consumoExitoso { get; set; }

        /// <summary>
        /// Mensaje generado en el proceso
        /// </summary>
        public string m_str_mensaje { get; set; }

        /// <summary>
        /// Contenido de la respuesta del consumo del servicio
        /// </summary>
        public byte[] m_bte_contenidoRespuesta { get; set; }

        /// <summary>
        /// Guarda estatus respuesta post al ws
        /// </summary>
        public WebExceptionStatus m_wes_status { get; set; }

        /// <summary>
        /// Respuesta del webservice
        /// </summary>
        public HttpWebResponse m_hwr_response { get; set; }

        /// <summary>
        /// Metodo para consumir wsRest
        /// </summary>
        /// <param name="p_str_metodo">Metodo para la acción del ws GET, PUT, POST, DELETE, etc</param>
        /// <param name="p_str_urlConsumir">url para consumir servicio</param>
        /// <param name="p_str_bodyRequest">cuerpo de la peticion, en caso de que no se tenga se envia vacio</param>
        /// <param name="p_dic_headers">Cabeceras de la petición</param>
        public void f_consumirServicio(string p_str_metodo, string p_str_urlConsumir, string p_str_bodyRequest, IDictionary<string, string> p_dic_headers = null)
        { fp_consumirServicio(p_str_metodo, p_str_urlConsumir, p_str_bodyRequest, p_dic_headers); }

        /// <summary>
        /// Metodo para consumir wsRest
        /// </summary>
        /// <param name="p_str_metodo">Metodo para la acción del ws GET, PUT, POST, DELETE, etc</param>
        /// <param name="p_str_urlConsumir">url para consumir servicio</param>
        /// <param name="p_str_bodyRequest">cuerpo de la peticion, en caso de que no se tenga se envia vacio</param>
        /// <param name="p_dic_headers">Cabeceras de la petición</param>
        public void f_consumirServicioTest(string p_str_metodo, string p_str_urlConsumir, string p_str_bodyRequest, IDictionary<string, string> p_dic_headers = null)
        { fp_consumirServicio(p_str_metodo, p_str_urlConsumir, p_str_bodyRequest, p_dic_headers, p_bol_expect: false, p_bol_ssl: false); }

        /// <summary>
        /// Método inteno que permite consumir un ws con la config asignada
        /// </summary>
        private void fp_consumirServicio(string p_str_metodo, string p_str_urlConsumir, string p_str_bodyRequest, IDictionary<string, string> p_dic_headers = null, bool p_bol_expect = true, bool p_bol_ssl = true)
        {
            // Request errors never reach the caller as exceptions. They are reported through
            // m_bol_consumoExitoso, m_wes_status and m_str_mensaje.
            try
            {
                // Actualizar protocolos
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                byte[] l_bte_post;

                HttpWebRequest l_hwr_request = (HttpWebRequest)HttpWebRequest.Create(p_str_urlConsumir);

                // asignar tipo de consumo [POST, PATCH, DELETE, GET, etc]
                l_hwr_request.Method = p_str_metodo;

                // Deshabilitar el campo Expect:100+Continue
                if (!p_bol_expect)
                {
                    // The ServicePoint is shared by requests to the same host, so this setting
                    // remains in effect for them too.
                    l_hwr_request.ServicePoint.Expect100Continue = false;
                }

                WebResponse l_hwr_response;

                if (p_dic_headers != null)
                {
                    foreach (var l_kvp_header in p_dic_headers)
                    {
                        // Headers that HttpWebRequest reserves for its own properties, such as
                        // Content-Type, make Add throw. That ends in the general catch with
                        // UnknownError.
                        l_hwr_request.Headers.Add(l_kvp_header.Key, l_kvp_header.Value);
                    }
                }

                // Convertir el body string a bit
                l_bte_post = Encoding.UTF8.GetBytes(p_str_bodyRequest);

                if (!string.IsNullOrEmpty(p_str_bodyRequest))
                {
                    // Any non-empty body is labeled as JSON, whatever its content.
                    l_hwr_request.ContentType = "application/json; charset=utf-8";

                    // asignar la longitud del post
                    l_hwr_request.ContentLength = l_bte_post.Length;

                    // assingar stream de la consulta
                    Stream l_stm_requestStream = l_hwr_request.GetRequestStream();

                    // Escribir los datos enviados en la petición
                    l_stm_requestStream.Write(l_bte_post, 0, l_bte_post.Length);

                    // cerrar la petición
                    l_stm_requestStream.Close();
                }
                else
                { // En caso de no tener body request se asigna para que no falle el response
                    l_hwr_request.ContentLength = l_bte_post.Length;
                }

                // Leer la respuesta de la petición
                l_hwr_response = (HttpWebResponse)l_hwr_request.GetResponse();
                // f_obtenerRespuesta reads from m_hwr_response, so that must be assigned first.
                // The body is copied into memory before Close, so callers read the stored values
                // rather than the stream.
                this.m_hwr_response = (HttpWebResponse)l_hwr_response;
                this.f_obtenerRespuesta();
                l_hwr_response.Close();
                this.m_bol_consumoExitoso = true;
                this.m_wes_status = WebExceptionStatus.Success;
                m_str_mensaje = string.Empty;
            }
            catch (WebException ex)
            {
                // Error status codes arrive here with a response. Its body is kept so the
                // partner's error text can be read, but the call still counts as failed.
                if (ex.Response != null)
                {
                    this.m_hwr_response = (HttpWebResponse)ex.Response;
                    this.f_obtenerRespuesta();
                }
                else
                {
                    // Clearing keeps the body of an earlier call from being read as this one's.
                    this.m_bte_contenidoRespuesta = null;
                    this.m_str_bodyResponse = null;
                }

                this.m_str_mensaje = ex.Message;
                this.m_bol_consumoExitoso = false;
                this.m_wes_status = ex.Status;
            }
            catch (Exception ex)
            { // Captura cualquier error que no sea de tipo WebExceptionStatus
                this.m_str_mensaje = ex.Message;
                this.m_bol_consumoExitoso = false;
                this.m_hwr_response = null;
                this.m_str_bodyResponse = null;
                this.m_bte_contenidoRespuesta = null;
                this.m_wes_status = WebExceptionStatus.UnknownError;
            }
        }

        /// <summary>
        /// Metodo que obtiene info de la respuesta
        /// </summary>
        private void f_obtenerRespuesta()
        {
            // The reader decodes as UTF-8 unless a byte order mark says otherwise; the charset in
            // the response headers is not consulted.
            using (Stream l_Stream = this.m_hwr_response.GetResponseStream())
            using (var ms = new MemoryStream())
            using (var reader = new StreamReader(ms))
            {
                l_Stream.CopyTo(ms);
                m_bte_contenidoRespuesta = ms.ToArray();
                // CopyTo leaves the position at the end, so without rewinding ReadToEnd returns an
                // empty string.
                ms.Position = 0;
                this.m_str_bodyResponse = reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Obtener el nombre del archivo de la respueta del api
        /// </summary>
        public string f_str_obtenerNombreArchivo()
        {
            // m_hwr_response is null after a call that failed without a response, so call this
            // only after a response was received.
            string disposition = this.m_hwr_response.Headers["Content-Disposition"];

            if (string.IsNullOrEmpty(disposition)) return null;

            // 1️⃣ Buscar filename* (RFC 5987, soporta UTF-8 y escapes)
            var utf8Match = System.Text.RegularExpressions.Regex.Match(
                disposition,
                @"filename\*\s*=\s*(?<charset>[^']*)'(?<language>[^']*)'(?<filename>\S+)",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase
            );

            // The extended form is checked first so it wins when the header carries both. Example:
            // filename*=UTF-8''r%C3%A9sum%C3%A9.pdf gives résumé.pdf. The charset part is not used
            // for decoding.
            if (utf8Match.Success)
            {
                return Uri.UnescapeDataString(utf8Match.Groups["filename"].Value);
            }

            // 2️⃣ Buscar filename clásico (sin *)
            var normalMatch = System.Text.RegularExpressions.Regex.Match(
                disposition,
                @"filename\s*=\s*(?:""(?<filename>(?:[^""\\]|\\.)*)""|(?<filename>[^;\s]+))",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase
            );

            // Quoted names may contain spaces and semicolons, while unquoted ones stop at the
            // first ';' or whitespace. Example: filename="report 2.pdf" gives report 2.pdf.
            if (normalMatch.Success)
            {
                string filename = normalMatch.Groups["filename"].Value;

                // Por si viene escapado con %
                if (filename.Contains("%"))
                {
                    // If decoding fails, the name is returned as read.
                    try { filename = Uri.UnescapeDataString(filename); }
                    catch { /* ignoramos si falla */ }
                }

                return filename;
            }

            // Sin filename en la cabecera
            return null;
        }

        /// <summary>
        /// Metodo que retorna los headers segun autenticación desde la data guardada en el objeto
        /// </summary>
        public IDictionary<string, string> f_dic_obtenerHeadersAutenticacion(capadatos.samm_datos.syn_sistemaIntegrar p_obj_sistemaIntegrar, out string p_str_token)
        {
            // The stored id is cast to the enum. An id with no case yields no headers and an empty
            // token instead of an error.
            switch ((enu_tipoAutenticacion)p_obj_sistemaIntegrar.a_int_id_tipoAutenticacion)
            {
                case enu_tipoAutenticacion.Basic:
                    return f_dic_obtenerHeaderBasic(p_obj_sistemaIntegrar, out p_str_token);
                case enu_tipoAutenticacion.Bearer:
                    return f_dic_obtenerHeaderBearerByBody(p_obj_sistemaIntegrar, out p_str_token);
                case enu_tipoAutenticacion.OAuth_10:
                    return f_dic_obtenerHeaderOAuth_10(p_obj_sistemaIntegrar, out p_str_token);
                case enu_tipoAutenticacion.OAuth_20:
                    return f_dic_obtenerHeaderOAuth_20(p_obj_sistemaIntegrar, out p_str_token);
                case enu_tipoAutenticacion.BearerByHeader:
                    return f_dic_obtenerHeaderBearerByHeader(p_obj_sistemaIntegrar, out p_str_token);
                case enu_tipoAutenticacion.Cookie_Based:
                    return f_dic_obtenerHeaderCookie(p_obj_sistemaIntegrar, out p_str_token);
                case enu_tipoAutenticacion.ApiKey:
                    return f_dic_obtenerHeadersApiKey(p_obj_sistemaIntegrar, out p_str_token);
                default:
                    p_str_token = string.Empty;
                    return new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Metodo que retorna los headers para el caso de la autenticación basic
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerHeaderBasic(capadatos.samm_datos.syn_sistemaIntegrar p_obj_sistemaIntegrar, out string tokenObtenido)
        {
            // https://en.wikipedia.org/wiki/Basic_access_authentication
            IDictionary<string, string> l_dic_headers = new Dictionary<string, string>();
            // COmbinar el usuario y la clave
            string m_str_btUserKey = p_obj_sistemaIntegrar.a_str_usuario + ":" + p_obj_sistemaIntegrar.a_str_clave;
            // Codificar el user + clave
            tokenObtenido = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(m_str_btUserKey));

            if (!string.IsNullOrEmpty(tokenObtenido))
            { // asignar header
                // The enum name supplies the scheme word. Example: user ana and password x1 give
                // ana:x1, sent as Basic YW5hOngx. The bytes come from the machine's default code
                // page, so non-ASCII credentials depend on server settings.
                l_dic_headers.Add("Authorization", string.Format("{0} {1}", enu_tipoAutenticacion.Basic, tokenObtenido));
            }

            return l_dic_headers;
        }

        /// <summary>
        /// Metodo que retorna los headers para el caso de la autenticación Bearer - por Body
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerHeaderBearerByBody(capadatos.samm_datos.syn_sistemaIntegrar p_obj_sistemaIntegrar, out string tokenObtenido)
        {
            // For one partner code the password is sent under access_key instead of password.
            var content = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                {"username", p_obj_sistemaIntegrar.a_str_usuario},
                {p_obj_sistemaIntegrar.a_str_sistemaIntegrar_codigo == "SIIGO" ? "access_key" : "password" , p_obj_sistemaIntegrar.a_str_clave}
            }, Formatting.Indented);

            // This request runs on this instance, so its response replaces any earlier one and is
            // what f_dic_obtenerHeaderBearer reads next.
            this.f_consumirServicio(p_obj_sistemaIntegrar.a_str_metodoAutenticar, p_obj_sistemaIntegrar.a_str_urlAutenticar, content);

            return f_dic_obtenerHeaderBearer(p_obj_sistemaIntegrar, out tokenObtenido);
        }

        /// <summary>
        /// Metodo que retorna los headers para el caso de la autenticación Bearer - por Headers
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerHeaderBearerByHeader(capadatos.samm_datos.syn_sistemaIntegrar p_obj_sistemaIntegrar, out string tokenObtenido)
        {
            var headers = new Dictionary<string, string>
            {
                {"username", p_obj_sistemaIntegrar.a_str_usuario},
                {"password", p_obj_sistemaIntegrar.a_str_clave}
            };

            // Credentials travel as request headers named username and password, with an empty
            // body.
            this.f_consumirServicio(p_obj_sistemaIntegrar.a_str_metodoAutenticar, p_obj_sistemaIntegrar.a_str_urlAutenticar, string.Empty, headers);

            return f_dic_obtenerHeaderBearer(p_obj_sistemaIntegrar, out tokenObtenido);
        }

        /// <summary>
        /// Metodo generico para los headers del Bearer que se obtiene mediante capturado de plantilla que el cliente indique
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerHeaderBearer(capadatos.samm_datos.syn_sistemaIntegrar p_obj_sistemaIntegrar, out string tokenObtenido)
        {
            IDictionary<string, string> l_dic_headers = new Dictionary<string, string>();
            // Unlike the request methods, a failed authentication call throws here, carrying the
            // stored request message.
            if (this.m_bol_consumoExitoso)
            { // leer bearer desde estructura
                // This needs a current HTTP request context. The configured template name is
                // lower-cased and resolved from the application root.
                string l_str_rutaArchivo = HttpContext.Current.Server.MapPath("~/") + p_obj_sistemaIntegrar.a_str_estructuraResponseAutenticar.ToLower();
                string l_str_estructura, l_str_ruta;
                {
                    l_str_estructura = FabricaArchivo.f_obj_obtenerArchivo().f_str_leerArchivoTxt(l_str_rutaArchivo, out l_str_ruta, true);
                }
                string l_str_token = f_str_obtenerTokenDeEstructura_v2(l_str_estructura, this.m_str_bodyResponse, "||TOKEN||");
                tokenObtenido = l_str_token;

                if (!string.IsNullOrEmpty(l_str_token))
                { // asignar header
                    l_dic_headers.Add("Authorization", $"{enu_tipoAutenticacion.Bearer.ToString()} {l_str_token}");
                }
            }
            else
            {
                throw new Exception("Fallo Auth Bearer: " + this.m_str_mensaje);
            }

            return l_dic_headers;
        }

        /// <summary>
        /// Obtiene el header OAuth_20
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerHeaderOAuth_20(capadatos.samm_datos.syn_sistemaIntegrar p_obj_sistemaIntegrar, out string tokenObtenido)
        {
            try
            {
                var l_dtt_referencias = Aplicacion.f_dtt_parametroGeneralXModulo("syn_sistemaIntegrar", p_obj_sistemaIntegrar.a_int_id, p_obj_sistemaIntegrar.f_str_getEid());
                // Select returns an empty array when a row is missing, so [0] throws and the error
                // is reported through the catch below. The OAuth 1.0 path uses FirstOrDefault and
                // passes null instead.
                string clientId = l_dtt_referencias.Select("config = 'clientId'")?[0]["valor"]?.ToString();
                string clientSecret = l_dtt_referencias.Select("config = 'clientSecret'")?[0]["valor"]?.ToString();
                string resource = l_dtt_referencias.Select("config = 'resource'")?[0]["valor"]?.ToString();
                var credential = new ClientCredential(clientId, clientSecret);
                var authContext = new AuthenticationContext(p_obj_sistemaIntegrar.a_str_urlAutenticar);
                // Waiting on .Result wraps any failure in AggregateException, so the catch below
                // passes on its InnerException, which holds the actual authentication error.
                var result = authContext.AcquireTokenAsync(resource, credential).Result;

                // The value already includes the scheme word, so it is used as the whole
                // Authorization value.
                tokenObtenido = result.CreateAuthorizationHeader();

                IDictionary<string, string> l_dic_headers = new Dictionary<string, string>();
                if (!string.IsNullOrWhiteSpace(tokenObtenido))
                { // asignar header
                    l_dic_headers.Add("Authorization", tokenObtenido);
                }
                return l_dic_headers;
            }
            catch (Exception ex)
            {
                // Only the inner exception is kept as the cause, with the outer message added to
                // the text.
                throw new Exception("Fallo Auth OAuth 2.0: " + ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Obtiene el header OAuth_10
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerHeaderOAuth_10(capadatos.samm_datos.syn_sistemaIntegrar p_obj_sistemaIntegrar, out string tokenObtenido)
        {
            try
            {
                // variables
                var l_dtt_referencias = Aplicacion.f_dtt_parametroGeneralXModulo("syn_sistemaIntegrar", p_obj_sistemaIntegrar.a_int_id, p_obj_sistemaIntegrar.f_str_getEid());
                var requestUrl = new Uri(p_obj_sistemaIntegrar.a_str_urlAutenticar);
                var consumerKey = p_obj_sistemaIntegrar.a_str_usuario;
                var consumerSecret = p_obj_sistemaIntegrar.a_str_clave;
                string token = l_dtt_referencias.Select("config = 'accessToken'")?.FirstOrDefault()?["valor"]?.ToString();
                string tokenSecret = l_dtt_referencias.Select("config = 'tokenSecret'")?.FirstOrDefault()?["valor"]?.ToString();
                var httpMethod = p_obj_sistemaIntegrar.a_str_metodoAutenticar;
                string realm = l_dtt_referencias.Select("config = 'realm'")?.FirstOrDefault()?["valor"]?.ToString();
                string signatureMethod = l_dtt_referencias.Select("config = 'signatureMethod'")?.FirstOrDefault()?["valor"]?.ToString();
                string version = l_dtt_referencias.Select("config = 'version'")?.FirstOrDefault()?["valor"]?.ToString();

                // Headers autorizacion
                tokenObtenido = Utilitario.WebServices.OAuth10Base.GenerateAuthorizationHeaderValue(requestUrl, consumerKey, consumerSecret, token, tokenSecret, httpMethod, realm, signatureMethod, version);

                IDictionary<string, string> l_dic_headers = new Dictionary<string, string>();
                if (!string.IsNullOrWhiteSpace(tokenObtenido))
                { // asignar header
                    l_dic_headers.Add("Authorization", tokenObtenido);
                }
                return l_dic_headers;
            }
            catch (Exception ex)
            {
                throw new Exception("Fallo Auth OAuth 1.0: " + ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Metodo que retorna los headers para el caso de la autenticación por Cookie (Sap)
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerHeaderCookie(capadatos.samm_datos.syn_sistemaIntegrar p_obj_sistemaIntegrar, out string p_str_token)
        {
            var l_dtt_referencias = Aplicacion.f_dtt_parametroGeneralXModulo("syn_sistemaIntegrar", p_obj_sistemaIntegrar.a_int_id, p_obj_sistemaIntegrar.f_str_getEid());
            IDictionary<string, string> l_dic_headers = new Dictionary<string, string>();

            var body = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                {"CompanyDB", l_dtt_referencias.Select("config = 'CompanyDB'")?.FirstOrDefault()?["valor"]?.ToString() ?? string.Empty},
                {"UserName", p_obj_sistemaIntegrar.a_str_usuario ?? string.Empty},
                {"Password", p_obj_sistemaIntegrar.a_str_clave ?? string.Empty}
            });


            this.fp_consumirServicio(p_obj_sistemaIntegrar.a_str_metodoAutenticar, p_obj_sistemaIntegrar.a_str_urlAutenticar, body, new Dictionary<string, string>(), false, false);

            if (this.m_bol_consumoExitoso)
            {
                // The login response must be a JSON object. Anything else makes Parse throw, and
                // that error is not wrapped here.
                var request = Newtonsoft.Json.Linq.JObject.Parse(this.m_str_bodyResponse);

                // get the session id value
                p_str_token = f_str_obtenersessionid(request, l_dtt_referencias.Select("config = 'SessionField'")?.FirstOrDefault()?["valor"]?.ToString());

                // A missing SessionField setting, or a response without that field, throws in
                // f_str_obtenersessionid before this point.
                if (!string.IsNullOrEmpty(p_str_token))
                {
                    // asignar header
                    l_dic_headers.Add("Cookie", $"B1SESSION={p_str_token}; ROUTEID=.node1");
                }
            }
            else
            {
                throw new Exception("Fallo Auth Cookie-Based: " + this.m_str_mensaje);
            }

            return l_dic_headers;
        }

        private string f_str_obtenersessionid(Newtonsoft.Json.Linq.JObject request, string key)
        {
            // A key absent from the response gives null, and ToString then throws.
            return request[key].ToString();
        }

        /// <summary>
        /// Obtiene los headers para el metodo de autenticación ApiKey, los headers estan configurados en el campo token
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerHeadersApiKey(capadatos.samm_datos.syn_sistemaIntegrar sistemaIntegrar, out string tokenObtenido)
        {
            tokenObtenido = string.Empty;

            try
            {
                // The token must be a JSON object of string pairs, for example
                // {"x-api-key":"abc"}, which is returned as the headers themselves. Only JSON
                // errors are rewrapped below; the empty check throws its own message unchanged.
                var dicHeaders = JsonConvert.DeserializeObject<Dictionary<string, string>>(sistemaIntegrar.a_str_token);
                if (dicHeaders == null || dicHeaders.Count == 0) throw new Exception("No se encuentran configurados correctamente los headers en el token para la autenticación de ApiKey.");
                // Here the token only marks that headers were found; the credentials are in the
                // returned dictionary.
                tokenObtenido = "Ok";
                return dicHeaders;
            }
            catch (JsonException ex)
            {
                throw new Exception("Error al deserializar el token para la autenticación de ApiKey.", ex);
            }
        }

        /// <summary>
        /// Obtiene el token desde un response del API externo, para esto se compara contra la estructura configurada
        /// </summary>
        private string f_str_obtenerTokenDeEstructura(string p_str_estructura, string p_str_estructuraConValores, string p_str_claveToken)
        {
            int l_int_valorIgual = -1;
            char[] l_chr_estructuraOriginal = p_str_estructura.ToCharArray();
            char[] l_chr_estructuraTokenValores = p_str_estructuraConValores.ToCharArray();

            try
            {
                for (int i = 0; i < l_chr_estructuraOriginal.Length; i++)
                {
                    do
                    {
                        l_int_valorIgual++;

                        if (p_str_claveToken.StartsWith(l_chr_estructuraOriginal[i].ToString()) && (i + p_str_claveToken.Length) <= l_chr_estructuraOriginal.Length && p_str_estructura.Substring(i, p_str_claveToken.Length) == p_str_claveToken)
                        { // Encontró la clave:> al encontrar el primer caracter y sus sígueintes encuentra la clave según la variable p_str_claveToken
                            return p_str_estructuraConValores.Substring(l_int_valorIgual, (p_str_estructuraConValores.IndexOf(p_str_estructura.Substring(i + p_str_claveToken.Length), l_int_valorIgual) - l_int_valorIgual));
                        }
                    }
                    // mientras la posicion de la estructuraconValores no supere su longitud y no coincida con el caracter de la estructura original se sigue avanzando en la estructura con valores
                    while ((l_int_valorIgual < l_chr_estructuraTokenValores.Length) && (l_chr_estructuraOriginal[i] != l_chr_estructuraTokenValores[l_int_valorIgual]));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("f_str_obtenerTokenDeEstructura p_str_estructura: " + p_str_estructura + " p_str_claveToken: " + p_str_claveToken + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Obtiene el token de un response del API externo, para esto se busca el letrero que identifica el token
        /// </summary>
        private string f_str_obtenerTokenDeEstructura_v2(string p_str_estructura, string p_str_estructuraConValores, string p_str_claveToken)
        {
            // A marker missing from the template, placed at its first position or at its very end
            // makes the indexing go out of range. That error and a failed match are both rethrown
            // with the template and marker text in the message.
            try
            {
                int l_int_pos = p_str_estructura.IndexOf(p_str_claveToken);
                int l_int_i = l_int_pos - 1;

                // The template and the response must match character for character up to the
                // marker, because the marker's index in the template is used as the token's start
                // in the response. Example: template {"token":"||TOKEN||"} puts the marker at 10;
                // the response {"token":"abc123"} has its closing quote at 16, so the token is
                // abc123 (10 up to 16). Extra spaces or a different key order before the token
                // shift these offsets.
                if (p_str_estructuraConValores[l_int_i].ToString() == p_str_estructura[l_int_i].ToString())
                {
                    // The token ends at the first occurrence, from its start, of the character
                    // that follows the marker in the template, so the token itself must not
                    // contain that character.
                    int l_int_f = p_str_estructuraConValores.IndexOf(p_str_estructura[l_int_pos + p_str_claveToken.Length].ToString(), l_int_pos);

                    if (l_int_f > 0)
                    {
                        return p_str_estructuraConValores.Substring(l_int_pos, l_int_f - l_int_pos);
                    }
                }
                // si llego hasta acá es porque el token no se detecto en la respuesta
                throw new Exception("Fallo al leer la plantilla de autenticación");
            }
            catch (Exception ex)
            {
                throw new Exception("f_str_obtenerTokenDeEstructura_v2 p_str_estructura: " + p_str_estructura + " p_str_claveToken: " + p_str_claveToken + " error: " + ex.Message);
            }
        }
    }
}
