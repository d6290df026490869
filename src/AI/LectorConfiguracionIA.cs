using System.Configuration;

namespace renrevan.AI
{
    /// <summary>
    /// Lee la configuración IA de una función específica desde appSettings.
    /// </summary>
    public class LectorConfiguracionIA
    {
        /// <summary>
        /// Prepended to every key, so several AI features can keep separate settings in the same
        /// appSettings.
        /// </summary>
        private readonly string a_str_prefijo;

        /// <summary>
        /// Inicializa el lector con el prefijo propio de la función IA.
        /// </summary>
        /// <param name="p_str_prefijo">Prefijo de rutas de configuración.</param>
        public LectorConfiguracionIA(string p_str_prefijo)
        {
            a_str_prefijo = p_str_prefijo;
        }

        /// <summary>
        /// Obtiene la configuración activa de la función IA.
        /// </summary>
        /// <returns>Configuración efectiva del modelo IA.</returns>
        public Modelos.AI.ClasificarCaso.ConfiguracionModeloIA f_obj_obtenerConfiguracionActiva()
        {
            // MaxTokens is checked first, so a bad value fails before any other key is read.
            int t_int_maximoTokens;
            if (!int.TryParse(f_str_obtenerValor("MaxTokens", true), out t_int_maximoTokens) || t_int_maximoTokens <= 0)
            {
                throw new ConfigurationErrorsException("La llave " + a_str_prefijo + "MaxTokens debe ser un entero mayor que cero.");
            }

            // Provider, ApiKey, BaseUrl and Model are required and throw when missing or blank;
            // the Anthropic version and beta are optional and come back empty.
            return new Modelos.AI.ClasificarCaso.ConfiguracionModeloIA
            {
                Proveedor = f_str_obtenerValor("Provider", true),
                LlaveApi = f_str_obtenerValor("ApiKey", true),
                UrlBase = f_str_obtenerValor("BaseUrl", true).TrimEnd('/'),
                Modelo = f_str_obtenerValor("Model", true),
                MaximoTokens = t_int_maximoTokens,
                VersionAnthropic = f_str_obtenerValor("AnthropicVersion", false),
                BetaAnthropic = f_str_obtenerValor("AnthropicBeta", false)
            };
        }

        private string f_str_obtenerValor(string p_str_key, bool p_bol_requerido)
        {
            string t_str_ruta = a_str_prefijo + p_str_key;
            string t_str_valor = ConfigurationManager.AppSettings[t_str_ruta];
            if (p_bol_requerido && string.IsNullOrWhiteSpace(t_str_valor))
            {
                throw new ConfigurationErrorsException(string.Concat("No se encuentra configurada la llave ", t_str_ruta, "."));
            }

            // Values are trimmed, and a missing optional key gives an empty string, never null.
            return t_str_valor?.Trim() ?? string.Empty;
        }
    }
}
