/*
 * Builds what a page needs to embed one Power BI report: the report's embed URL and a view-only
 * embed token. f_obj_obtenerConfigEmbed first checks that all five settings are non-blank, then
 * gets an app-only Azure AD access token through MSAL. It uses that token for a GET of the report
 * and a POST to GenerateToken, both sent through WebServiceRest with a bearer header. Any failure
 * is caught and returned as an EmbedConfig with IsSuccess false and an ErrorMessage. The MSAL
 * client is built once per service instance and reused for later tokens.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace renrevan.Utilitario.PowerBI
{
    /// <summary>
    /// Result of f_obj_obtenerConfigEmbed. EmbedUrl, EmbedToken and ReportId are set only when
    /// IsSuccess is true, and ErrorMessage only when it is false.
    /// </summary>
    public class EmbedConfig
    {
        public string EmbedUrl { get; set; }
        public string EmbedToken { get; set; }
        public string ReportId { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsSuccess { get; set; }
    }

    public class PowerBIEmbedService
    {

        private static readonly string pbi_powerBiApiUrl = "https://api.powerbi.com/v1.0/myorg";
        private static readonly string[] pbi_scopes = { "https://analysis.windows.net/powerbi/api/.default" };
        /// <summary>
        /// Built lazily by f_obj_obtenerMsalApp. The field belongs to the instance while the lock
        /// object is static, so all instances share one lock but each keeps its own client.
        /// </summary>
        private IConfidentialClientApplication pbi_msalApp;
        private static readonly object pbi_lockObject = new object();

        private readonly string pbi_TenantId;
        private readonly string pbi_ClientId;
        private readonly string pbi_ClientSecret;
        private readonly string pbi_WorkspaceId;
        private readonly string pbi_ReportId;

        public PowerBIEmbedService(
            string tenantId,
            string clientId,
            string clientSecret,
            string workspaceId,
            string reportId)
        {
            pbi_TenantId = tenantId;
            pbi_ClientId = clientId;
            pbi_ClientSecret = clientSecret;
            pbi_WorkspaceId = workspaceId;
            pbi_ReportId = reportId;
        }

        /// <summary>
        /// Verifica si la configuración PBI está completa.
        /// </summary>
        public bool f_bol_estaConfigurado()
        {
            return !string.IsNullOrWhiteSpace(pbi_TenantId) &&
                   !string.IsNullOrWhiteSpace(pbi_ClientId) &&
                   !string.IsNullOrWhiteSpace(pbi_ClientSecret) &&
                   !string.IsNullOrWhiteSpace(pbi_WorkspaceId) &&
                   !string.IsNullOrWhiteSpace(pbi_ReportId);
        }

        /// <summary>
        /// Genera la configuración de inserción (embed) para un reporte.
        /// </summary>
        public EmbedConfig f_obj_obtenerConfigEmbed()
        {
            // Starts as a failure, so every early return or caught exception leaves IsSuccess
            // false.
            var t_configuracion = new EmbedConfig { IsSuccess = false };

            try
            {
                if (!f_bol_estaConfigurado())
                {
                    t_configuracion.ErrorMessage = "La configuración de Service Principal está incompleta.";
                    return t_configuracion;
                }

                // Obtener access token de Azure AD
                var t_accessToken = f_str_obtenerTokenAzureAD(pbi_TenantId, pbi_ClientId, pbi_ClientSecret);

                // Obtener embed URL del reporte
                var t_embedUrl = f_str_obtenerEmbedUrl(t_accessToken, pbi_WorkspaceId, pbi_ReportId);

                // Generar embed token
                var t_embedToken = f_str_generarEmbedToken(t_accessToken, pbi_WorkspaceId, pbi_ReportId);

                t_configuracion.EmbedUrl = t_embedUrl;
                t_configuracion.EmbedToken = t_embedToken;
                t_configuracion.ReportId = pbi_ReportId;
                t_configuracion.IsSuccess = true;
            }
            catch (MsalServiceException ex)
            {
                t_configuracion.ErrorMessage = $"Error de autenticación Azure AD: {ex.Message}";
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                t_configuracion.ErrorMessage = $"Error de API Power BI: {ex.Message}";
            }
            catch (Exception ex)
            {
                t_configuracion.ErrorMessage = $"Error al generar token de inserción: {ex.Message}";
            }

            return t_configuracion;
        }

        private string f_str_obtenerEmbedUrl(string p_str_accessToken, string p_str_workspaceId, string p_str_reportId)
        {
            string t_str_url = $"{pbi_powerBiApiUrl}/groups/{p_str_workspaceId}/reports/{p_str_reportId}";
            string t_str_respuesta = f_str_ejecutarRequest(
                "GET",
                t_str_url,
                p_str_accessToken,
                string.Empty
            );
            JObject t_obj_response = JObject.Parse(t_str_respuesta);
            // Value<string> yields null when the property is absent, and the blank check turns
            // that into an exception.
            var t_str_embedUrl = t_obj_response.Value<string>("embedUrl");

            if (string.IsNullOrWhiteSpace(t_str_embedUrl))
            {
                throw new InvalidOperationException("No se pudo obtener embedUrl del reporte.");
            }

            return t_str_embedUrl;
        }

        private string f_str_generarEmbedToken(string p_str_accessToken, string p_str_workspaceId, string p_str_reportId)
        {
            string t_str_url = $"{pbi_powerBiApiUrl}/groups/{p_str_workspaceId}/reports/{p_str_reportId}/GenerateToken";
            JObject t_obj_request = new JObject();
            // The body {"accessLevel":"View"} requests a read-only token for this report in this
            // workspace.
            t_obj_request["accessLevel"] = "View";

            string t_str_respuesta = f_str_ejecutarRequest(
                "POST",
                t_str_url,
                p_str_accessToken,
                t_obj_request.ToString()
            );

            JObject t_obj_response = JObject.Parse(t_str_respuesta);
            var t_str_embedToken = t_obj_response.Value<string>("token");

            if (string.IsNullOrWhiteSpace(t_str_embedToken))
            {
                throw new InvalidOperationException("No se pudo generar el embed token.");
            }

            return t_str_embedToken;
        }

        private string f_str_ejecutarRequest(string p_str_metodo, string p_str_url, string p_str_accessToken, string p_str_jsonBody)
        {
            // Every API call authenticates with the Azure AD token in a bearer header. A failed
            // call becomes an HttpRequestException carrying the method, the URL and the service's
            // message, so callers see one exception type for API errors.
            var rH = new System.Collections.Generic.Dictionary<string, string> { { "Authorization", "Bearer " + p_str_accessToken } };
            var t_rws_service = new WebServiceRest();
            t_rws_service.f_consumirServicio(p_str_metodo, p_str_url, p_str_jsonBody, rH);
            if (!t_rws_service.m_bol_consumoExitoso)
                throw new System.Net.Http.HttpRequestException($"Power BI API {p_str_metodo} {p_str_url} — {t_rws_service.m_str_mensaje}");
            return t_rws_service.m_str_bodyResponse;
        }

        /// <summary>
        /// Obtiene un access token de Azure AD usando client credentials flow.
        /// </summary>
        private string f_str_obtenerTokenAzureAD(string p_str_tenantId, string p_str_clientId, string p_str_clientSecret)
        {
            var t_app = f_obj_obtenerMsalApp(p_str_tenantId, p_str_clientId, p_str_clientSecret);
            // Runs the async MSAL call on the thread pool and blocks until it finishes;
            // ConfigureAwait(false) avoids resuming on the caller's context. AcquireTokenForClient
            // can return a cached token until that token expires.
            var t_result = Task.Run(async () =>
            {
                return await t_app.AcquireTokenForClient(pbi_scopes).ExecuteAsync().ConfigureAwait(false);
            }).GetAwaiter().GetResult();

            return t_result.AccessToken;
        }

        private IConfidentialClientApplication f_obj_obtenerMsalApp(string p_str_tenantId,  string p_str_clientId,  string p_str_clientSecret)
        {
            // Double-checked creation: the outer test skips the lock once the client exists, and
            // the inner test stops a thread that waited on the lock from building a second client.
            // The tenant, client and secret arguments only matter on the first call. Shared cache
            // options let the token cache be shared across client instances in the process.
            if (pbi_msalApp == null)
            {
                lock(pbi_lockObject)
                {
                    if (pbi_msalApp == null)
                    {
                        var t_authority = $"https://login.microsoftonline.com/{p_str_tenantId}";
                        pbi_msalApp = ConfidentialClientApplicationBuilder.Create(p_str_clientId)
                            .WithClientSecret(p_str_clientSecret)
                            .WithAuthority(new Uri(t_authority), true)
                            .WithCacheOptions(CacheOptions.EnableSharedCacheOptions)
                            .Build();
                    }
                }
            }
            return pbi_msalApp;
        }
    }
}
