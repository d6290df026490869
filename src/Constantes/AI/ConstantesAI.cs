/*
 * Fixed strings for the AI case classifier: the configuration prefix, Anthropic API names and
 * header values, and the template markers, JSON field names and log file patterns the classifier
 * uses.
 */
namespace renrevan.Constantes.AI
{
    internal class ConstantesAI
    {
        /// <summary>
        /// The trailing dot is kept because key names are appended directly, giving keys such as
        /// AI.ClasificadorCaso.Model.
        /// </summary>
        internal const string c_str_clasificadorCaso = "AI.ClasificadorCaso.";
    }

    internal class ConstantesAnthropic
    {
        internal const string c_str_proveedorAnthropicMinuscula = "anthropic";
        internal const string c_str_encabezadoLlaveApi = "x-api-key";
        internal const string c_str_encabezadoVersionAnthropic = "anthropic-version";
        internal const string c_str_encabezadoBetaAnthropic = "anthropic-beta";
        internal const string c_str_versionAnthropicDefecto = "2023-06-01";
        internal const string c_str_sufijoMensajesAnthropic = "/v1/messages";
        /// <summary>
        /// Names of fields inside the usage object of a reply; missing ones are read as 0.
        /// </summary>
        internal const string c_str_campoTokensEntrada = "input_tokens";
        internal const string c_str_campoTokensSalida = "output_tokens";
        internal const string c_str_campoTokensCacheCreada = "cache_creation_input_tokens";
        internal const string c_str_campoTokensCacheLeida = "cache_read_input_tokens";
        internal const string c_str_tipoTexto = "text";
        internal const string c_str_tipoDocumento = "document";
        internal const string c_str_tipoArchivo = "file";
        internal const string c_str_rolUsuario = "user";
    }

    internal class ConstantesClasificacionCasoAI
    {
        /// <summary>
        /// Placeholders replaced in the prompt template with the request reason, the caller's
        /// message and the consultant list.
        /// </summary>
        internal const string c_str_marcadorSolicitud = "||SOLICITUD||";
        internal const string c_str_marcadorTip = "||TIP||";
        internal const string c_str_marcadorConsultores = "||CONSULTORES||";
        /// <summary>
        /// Properties expected in the model's JSON reply.
        /// </summary>
        internal const string c_str_prioridad = "priority";
        internal const string c_str_razonamiento = "reasoning";
        internal const string c_str_idAsignado = "assigned_id";
        internal const string c_str_usuarioAsignado = "assigned_user";
        internal const string c_str_orientacion = "orientation";
        internal const string c_str_aperturaMarkdown = "```";
        /// <summary>
        /// Matches a fence at the start of a line, with an optional letter-only language tag and
        /// line break.
        /// </summary>
        internal const string c_str_patronMarkdown = @"^```[a-zA-Z]*\r?\n?";
        internal const string c_str_archivoDesconocido = "unknown";
        /// <summary>
        /// {0} is the response id and {1} the document number.
        /// </summary>
        internal const string c_str_formatoArchivoLog = "triage1_{0}_{1}.log";
        internal const string c_str_formatoArchivoError = "parse_error_{0}.log";
    }
}
