/*
 * Calls the Anthropic Messages endpoint through a REST helper and normalizes the reply.
 * f_tsk_generarRespuesta builds the URL, headers and JSON body from the configuration, makes the
 * call synchronously and returns an already completed task. A failed call throws with the helper's
 * message and the raw body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using renrevan.Constantes.AI;

namespace renrevan.AI
{
    internal class ProveedorAnthropic : IProveedorIA
    {
        private readonly Modelos.AI.ClasificarCaso.ConfiguracionModeloIA a_configuracion;
        private readonly IWebServiceRest a_webServiceRest;

        /// <summary>
        /// The public constructor takes the REST helper from its factory; the internal one accepts
        /// any helper, and both reject null.
        /// </summary>
        public ProveedorAnthropic(Modelos.AI.ClasificarCaso.ConfiguracionModeloIA p_obj_configuracion)
            : this(p_obj_configuracion, FabricaWebService.f_obtenerWebServiceRest())
        {
        }

        internal ProveedorAnthropic(Modelos.AI.ClasificarCaso.ConfiguracionModeloIA p_obj_configuracion, IWebServiceRest p_obj_webServiceRest)
        {
            a_configuracion = p_obj_configuracion ?? throw new ArgumentNullException(nameof(p_obj_configuracion));
            a_webServiceRest = p_obj_webServiceRest ?? throw new ArgumentNullException(nameof(p_obj_webServiceRest));
        }

        public Task<RespuestaProveedorIA> f_tsk_generarRespuesta(List<object> p_lst_content)
        {
            // Trailing slashes on the base are stripped, so a base ending in '/' still gets a
            // single slash before /v1/messages.
            var url = a_configuracion.UrlBase.TrimEnd('/') + ConstantesAnthropic.c_str_sufijoMensajesAnthropic;
            var encabezados = f_dic_obtenerEncabezados();
            var cargaUtil = f_obj_crearCargaUtil(p_lst_content);
            string jsonCarga = JsonConvert.SerializeObject(cargaUtil);

            // Sets the process-wide ServicePointManager protocols to TLS 1.1 and 1.2 on every
            // call, which also affects other connections made by the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            a_webServiceRest.f_consumirServicio("POST", url, jsonCarga, encabezados);
            // The body is read before the success check so that the failure message can include
            // it.
            string t_str_respuestaCruda = a_webServiceRest.m_str_bodyResponse ?? string.Empty;
            if (!a_webServiceRest.m_bol_consumoExitoso)
            {
                throw new Exception($"{nameof(ProveedorAnthropic)}: {a_webServiceRest.m_str_mensaje}{Environment.NewLine}{t_str_respuestaCruda}");
            }

            // A successful body that is not a JSON object makes JObject.Parse throw here.
            var t_job_respuesta = JObject.Parse(t_str_respuestaCruda);

            // Only the 'text' property of the first content block is kept; a missing id, content
            // or usage yields an empty string or a null Uso.
            return Task.FromResult(new RespuestaProveedorIA
            {
                IdRespuesta = t_job_respuesta["id"]?.ToString() ?? string.Empty,
                RespuestaCruda = t_str_respuestaCruda,
                Texto = t_job_respuesta["content"]?[0]?[ConstantesAnthropic.c_str_tipoTexto]?.ToString() ?? string.Empty,
                Uso = t_job_respuesta["usage"] as JObject
            });
        }

        /// <summary>
        /// The version header falls back to 2023-06-01 when unconfigured, and the beta header is
        /// added only when a value is set.
        /// </summary>
        private IDictionary<string, string> f_dic_obtenerEncabezados()
        {
            var t_dic_encabezados = new Dictionary<string, string>
            {
                { ConstantesAnthropic.c_str_encabezadoLlaveApi, a_configuracion.LlaveApi },
                { ConstantesAnthropic.c_str_encabezadoVersionAnthropic, string.IsNullOrWhiteSpace(a_configuracion.VersionAnthropic) ? ConstantesAnthropic.c_str_versionAnthropicDefecto : a_configuracion.VersionAnthropic }
            };

            if (!string.IsNullOrWhiteSpace(a_configuracion.BetaAnthropic))
            {
                t_dic_encabezados.Add(ConstantesAnthropic.c_str_encabezadoBetaAnthropic, a_configuracion.BetaAnthropic);
            }

            return t_dic_encabezados;
        }

        /// <summary>
        /// Serializes to {model, max_tokens, messages:[{role:'user', content:...}]}, a single user
        /// turn holding the given blocks.
        /// </summary>
        private object f_obj_crearCargaUtil(List<object> p_lst_content)
        {
            return new
            {
                model = a_configuracion.Modelo,
                max_tokens = a_configuracion.MaximoTokens,
                messages = new[]
                {
                    new
                    {
                        role = ConstantesAnthropic.c_str_rolUsuario,
                        content = p_lst_content
                    }
                }
            };
        }
    }
}
