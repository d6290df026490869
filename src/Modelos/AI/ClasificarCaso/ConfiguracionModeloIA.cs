namespace renrevan.Modelos.AI.ClasificarCaso
{
    /// <summary>
    /// Configuración efectiva de un modelo de inteligencia artificial.
    /// </summary>
    public class ConfiguracionModeloIA
    {
        /// <summary>
        /// Identificador del proveedor.
        /// </summary>
        public string Proveedor { get; set; }

        /// <summary>
        /// Llave privada del proveedor.
        /// </summary>
        public string LlaveApi { get; set; }

        /// <summary>
        /// Base URL del proveedor.
        /// </summary>
        public string UrlBase { get; set; }

        /// <summary>
        /// Modelo configurado para la llamada.
        /// </summary>
        public string Modelo { get; set; }

        /// <summary>
        /// Máximo de tokens de salida.
        /// </summary>
        public int MaximoTokens { get; set; }

        /// <summary>
        /// Versión del API de Anthropic.
        /// </summary>
        public string VersionAnthropic { get; set; }

        /// <summary>
        /// Beta de Anthropic.
        /// </summary>
        public string BetaAnthropic { get; set; }
    }
}
