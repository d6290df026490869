/*
 * Classifies a request document with an AI model and applies the result to the document. The
 * constructor reads the classifier's appSettings configuration once and picks a provider from it.
 * f_tsk_clasificarSolicitud checks that the request and the document exist and that the request is
 * in the ENTRAMITE state. It then fills a template file with the request reason, the caller's
 * message and the consultant list, sends the prompt and parses the JSON reply. Only after a parsed
 * reply is logged to a file is the document moved to state 61 and given a comment, a priority and
 * an assignee.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using capadatos.samm_datos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using renrevan.Constantes.AI;
using samm_logica;

namespace renrevan.AI
{
    internal class ClasificadorCasoAI : IClasificadorCasoAI
    {
        /// <summary>
        /// Current user id, passed to each data-layer lookup and update below.
        /// </summary>
        private readonly int a_int_idUsuarioActual;
        /// <summary>
        /// Never null, because a null argument becomes an empty string; it is passed to the file
        /// factory, the consultant query, the state change and the comment insert.
        /// </summary>
        private readonly string a_str_eid;
        /// <summary>
        /// Also never null after construction; it is used by the file factory, the state change and
        /// the comment insert.
        /// </summary>
        private readonly string a_str_uid;
        /// <summary>
        /// Folder for both kinds of log file; its existence is ensured before every write, not at
        /// construction.
        /// </summary>
        private readonly string a_str_rutaLogs;
        private readonly IArchivo a_archivo;
        private readonly IProveedorIA a_proveedorIA;
        private readonly Modelos.AI.ClasificarCaso.ConfiguracionModeloIA a_obj_configuracionModeloIA;

        /// <summary>
        /// Configuration and provider are resolved eagerly, so a missing required key, a MaxTokens
        /// that is not a positive integer or an unsupported provider name makes construction throw
        /// before any document is touched.
        /// </summary>
        public ClasificadorCasoAI(int p_int_idUsuarioActual, string p_str_eid, string p_str_uid, string p_str_rutaLogs)
        {
            a_int_idUsuarioActual = p_int_idUsuarioActual;
            a_str_eid = p_str_eid ?? string.Empty;
            a_str_uid = p_str_uid ?? string.Empty;
            a_str_rutaLogs = p_str_rutaLogs;
            a_archivo = FabricaArchivo.f_obj_obtenerArchivo(a_int_idUsuarioActual, a_str_eid, a_str_uid);
            // Keys are read as this prefix plus a name, for example AI.ClasificadorCaso.MaxTokens.
            a_obj_configuracionModeloIA = new LectorConfiguracionIA(ConstantesAI.c_str_clasificadorCaso).f_obj_obtenerConfiguracionActiva();
            a_proveedorIA = FabricaProveedorIA.f_obj_obtenerProveedor(a_obj_configuracionModeloIA);
        }

        public async Task<ResultadoClasificacionCaso> f_tsk_clasificarSolicitud(int p_int_idDocumento, string p_str_mensaje, string p_str_rutaPlantilla)
        {
            // Rejects zero or negative ids before any database lookup; the message carries the
            // same 'schema|' prefix as the invalid-JSON error.
            if (p_int_idDocumento <= 0) throw new Exception("schema|El campo 'p_int_idDocumento' es requerido.");
            var t_obj_solicitud = new doc_documento_solicitud(p_int_idDocumento, a_int_idUsuarioActual);
            // A loaded a_int_id of 0 means no row exists for that id; the request and the document
            // are looked up with the same id.
            if (t_obj_solicitud.a_int_id == 0) throw new Exception(string.Format("La documento solicitud con id {0} no se encontró.", p_int_idDocumento));
            var t_obj_documento = new doc_documento(p_int_idDocumento, a_int_idUsuarioActual);
            if (t_obj_documento.a_int_id == 0) throw new Exception(string.Format("La documento con id {0} no se encontró.", p_int_idDocumento));
            var t_obj_estadoEnTramite = new doc_estadoTipoDocumento((int)enu_estadoDocumento.ENTRAMITE, a_int_idUsuarioActual);
            // The state row is loaded by the ENTRAMITE value, so an id mismatch means that state
            // row is missing.
            if (t_obj_estadoEnTramite.a_int_id != (int)enu_estadoDocumento.ENTRAMITE) throw new Exception(string.Format("El estado tipo documento con id {0} no se encontró.", (int)enu_estadoDocumento.ENTRAMITE));
            // Only requests currently in ENTRAMITE are classified; any other state throws with the
            // display name of the required state.
            if (t_obj_solicitud.a_int_id_estadoTipoDocumento != t_obj_estadoEnTramite.a_int_id) throw new Exception($"Solamente proceso solicitudes en estado '{t_obj_estadoEnTramite.a_str_estadoTipoDocumento}'.");
            // Consultant rows are flattened into one '|'-delimited string that fills the
            // consultants marker.
            string t_str_consultores = Miscelanea.f_str_DataTableADelimitadorString(seg_usuario.f_dtt_obtenerAnalistasConsultores(a_int_idUsuarioActual, a_str_eid), "|");
            string t_str_textoPrompt = f_str_obtenerTextoPrompt(p_str_rutaPlantilla, t_obj_solicitud.a_str_motivoServicio, p_str_mensaje, t_str_consultores);

            // Mensaje is set on the request, but the payload builder sends only TextoPrompt, so
            // the caller's message reaches the model only through the tip marker filled above.
            RespuestaProveedorIA t_obj_respuesta = await a_proveedorIA.f_tsk_generarRespuesta(f_obj_crearCargaUtil(new SolicitudProveedorIA
            {
                TextoPrompt = t_str_textoPrompt,
                Mensaje = p_str_mensaje
            }));
            // Parsing runs before logging. A reply that is not JSON writes only the parse-error
            // log and throws, so no response log is written and the document is left unchanged.
            var t_obj_resultadoAnalisis = f_obj_parsearRespuesta(t_obj_respuesta);
            // A failure to write this log throws IOException, which also stops the document update
            // that follows.
            f_log_respuesta(t_obj_respuesta, t_obj_solicitud, t_str_textoPrompt);

            // The returned string joins the state change's answer ("ok|id" or "fallo|mensaje") with the
            // error texts of the comment and the document update (empty when they succeed).
            string t_str_respuesta = f_str_actualizarDocumento(t_obj_documento, t_obj_resultadoAnalisis);

            return new ResultadoClasificacionCaso
            {
                Respuesta = t_str_respuesta,
                Analisis = t_obj_resultadoAnalisis
            };
        }

        /// <summary>
        /// Throws FileNotFoundException for a blank path or a missing file, and IOException when
        /// the reader reports an error. Each Replace substitutes every occurrence, using an empty
        /// string for null values. The order matters: a tip marker inside the request reason is
        /// itself replaced by the tip. Example: 'Caso: ||SOLICITUD|| / ||TIP||' with reason 'Falla'
        /// and message 'Urgente' gives 'Caso: Falla / Urgente'.
        /// </summary>
        private string f_str_obtenerTextoPrompt(string p_str_rutaPlantilla, string p_str_solicitud, string p_str_tip, string p_str_consultores)
        {
            if (string.IsNullOrWhiteSpace(p_str_rutaPlantilla) || !a_archivo.f_bol_existeArchivo(p_str_rutaPlantilla)) throw new FileNotFoundException("No se encontro la plantilla de clasificacion IA.", p_str_rutaPlantilla);
            string t_str_mensajeError;
            string t_str_textoPrompt = a_archivo.f_str_leerArchivoUtf8(p_str_rutaPlantilla, out t_str_mensajeError);
            if (!string.IsNullOrWhiteSpace(t_str_mensajeError)) throw new IOException("No se pudo leer la plantilla de clasificacion IA. " + t_str_mensajeError);
            return t_str_textoPrompt.Replace(ConstantesClasificacionCasoAI.c_str_marcadorSolicitud, p_str_solicitud ?? string.Empty).Replace(ConstantesClasificacionCasoAI.c_str_marcadorTip, p_str_tip ?? string.Empty).Replace(ConstantesClasificacionCasoAI.c_str_marcadorConsultores, p_str_consultores ?? string.Empty);
        }

        /// <summary>
        /// Missing fields never throw here: strings default to empty, and token counts default to 0
        /// through f_int_obtenerUso.
        /// </summary>
        private ResultadoAnalisisClasificacionCaso f_obj_parsearRespuesta(RespuestaProveedorIA p_obj_respuesta)
        {
            string t_str_jsonLimpio = f_str_limpiarJsonMarkdown(p_obj_respuesta.Texto);
            JObject t_job_jsonTriage;
            try
            {
                t_job_jsonTriage = JObject.Parse(t_str_jsonLimpio);
            }
            catch (JsonReaderException)
            {
                f_log_parseError(p_obj_respuesta);
                throw new Exception("schema|El proveedor IA no devolvio JSON valido.");
            }

            // A missing or non-integer assigned_id leaves 0, which the update treats as no
            // assignee; '17' or 17 gives 17, while 'abc' gives 0.
            int.TryParse(t_job_jsonTriage[ConstantesClasificacionCasoAI.c_str_idAsignado]?.ToString(), out int t_int_idAsignado);

            return new ResultadoAnalisisClasificacionCaso
            {
                Prioridad = t_job_jsonTriage[ConstantesClasificacionCasoAI.c_str_prioridad]?.ToString() ?? string.Empty,
                Razonamiento = t_job_jsonTriage[ConstantesClasificacionCasoAI.c_str_razonamiento]?.ToString() ?? string.Empty,
                IdAsignado = t_int_idAsignado,
                UsuarioAsignado = t_job_jsonTriage[ConstantesClasificacionCasoAI.c_str_usuarioAsignado]?.ToString() ?? string.Empty,
                Orientacion = t_job_jsonTriage[ConstantesClasificacionCasoAI.c_str_orientacion]?.ToString() ?? string.Empty,
                IdRespuestaProveedor = p_obj_respuesta.IdRespuesta,
                TokensEntrada = f_int_obtenerUso(p_obj_respuesta.Uso, ConstantesAnthropic.c_str_campoTokensEntrada),
                TokensSalida = f_int_obtenerUso(p_obj_respuesta.Uso, ConstantesAnthropic.c_str_campoTokensSalida)
            };
        }

        /// <summary>
        /// Fences are removed only when the trimmed text starts with ```. The multiline pattern
        /// deletes a fence at the start of any line, together with an optional language tag and
        /// line break, and any leftover ``` runs are then removed anywhere. Example: ```json,
        /// newline, {"priority":"A"}, newline, ``` becomes {"priority":"A"}. Text with a preamble
        /// before the fence is returned unchanged.
        /// </summary>
        private static string f_str_limpiarJsonMarkdown(string p_str_text)
        {
            string t_str_textLimpio = (p_str_text ?? string.Empty).Trim();
            if (t_str_textLimpio.StartsWith(ConstantesClasificacionCasoAI.c_str_aperturaMarkdown))
            {
                t_str_textLimpio = Regex.Replace(
                    t_str_textLimpio,
                    ConstantesClasificacionCasoAI.c_str_patronMarkdown,
                    string.Empty,
                    RegexOptions.Multiline);
                t_str_textLimpio = t_str_textLimpio.Replace(ConstantesClasificacionCasoAI.c_str_aperturaMarkdown, string.Empty).Trim();
            }

            return t_str_textLimpio;
        }

        /// <summary>
        /// Collects the texts returned, in this order, by the state change to 61 (with the
        /// orientation as its comment), by the insert of a comment row titled with state 61's name,
        /// and by the document update carrying priority and assignee.
        /// </summary>
        private string f_str_actualizarDocumento(doc_documento p_obj_documento, ResultadoAnalisisClasificacionCaso p_obj_resultadoAnalisis)
        {
            string t_str_comentario = p_obj_resultadoAnalisis.Orientacion ?? string.Empty;
            // The document is passed by ref, so the state change may replace this local reference.
            string t_str_query = new Documento().f_str_cambiarEstadoDocumento(ref p_obj_documento, 61, a_str_eid, a_str_uid, a_int_idUsuarioActual, string.Empty, string.Empty, t_str_comentario, new DateTime(0L), true, null, null, null, true);
            t_str_query += new doc_documentoComentario(a_int_idUsuarioActual)
            {
                a_int_id_documento = p_obj_documento.a_int_id,
                a_str_comentario = t_str_comentario,
                a_str_documentoComentario = new doc_estadoTipoDocumento(61, a_int_idUsuarioActual).a_str_estadoTipoDocumento,
                a_dat_fechaOrden = DateTime.Now,
                a_dat_fechaOriginal = DateTime.Now
            }.f_strInsertar(a_str_uid, a_str_eid, null);
            // Reloaded by id so that priority and assignee are set on a fresh instance before
            // f_strActualizar.
            p_obj_documento = new doc_documento(p_obj_documento.a_int_id, a_int_idUsuarioActual);
            //Carga la prioridad devuelta por Ai
            f_aplicarPrioridad(p_obj_documento, p_obj_resultadoAnalisis.Prioridad);
            //Carga el usuario asignado por Ai
            if (p_obj_resultadoAnalisis.IdAsignado > 0) p_obj_documento.a_int_id_usuario_asignado = p_obj_resultadoAnalisis.IdAsignado;
            t_str_query += p_obj_documento.f_strActualizar();

            return t_str_query;
        }

        /// <summary>
        /// A blank priority leaves the document unchanged. The code is matched against
        /// prioridadDocumento_codigo for id_tipoDocumento 1, with single quotes doubled so that
        /// O'Neil is written as O''Neil inside the literal. When no row matches, the priority is
        /// left unchanged; when several match, the first row returned is used.
        /// </summary>
        private static void f_aplicarPrioridad(doc_documento p_obj_documento, string p_str_prioridad)
        {
            if (string.IsNullOrWhiteSpace(p_str_prioridad)) return;
            DataTable t_dtt_prioridadDocumento = doc_prioridadDocumento.f_dttdoc_prioridadDocumentos("id_tipoDocumento=1 and prioridadDocumento_codigo='" + p_str_prioridad.Replace("'", "''") + "'", string.Empty, "id", string.Empty);
            if (t_dtt_prioridadDocumento is null || t_dtt_prioridadDocumento.Rows.Count == 0) return;
            p_obj_documento.a_int_id_prioridadDocumento = Convert.ToInt32(t_dtt_prioridadDocumento.Rows[0]["id"]);
        }

        /// <summary>
        /// A null usage object, a missing field or a non-integer value all yield 0.
        /// </summary>
        private static int f_int_obtenerUso(JObject p_job_uso, string p_str_campo)
        {
            if (p_job_uso is null) return 0;
            if (!int.TryParse(p_job_uso[p_str_campo]?.ToString(), out int t_int_valor)) return 0;
            return t_int_valor;
        }

        /// <summary>
        /// Names the file from the response id ('unknown' when blank) and the document number, so
        /// id msg_1 and number 250 give triage1_msg_1_250.log. Absent usage fields are written as
        /// 0.
        /// </summary>
        private void f_log_respuesta(RespuestaProveedorIA p_obj_respuesta, doc_documento_solicitud p_obj_solicitud, string p_str_promptTexto)
        {
            var t_job_uso = p_obj_respuesta.Uso;
            f_asegurarDirectorioLog();

            string t_str_idRespuesta = string.IsNullOrWhiteSpace(p_obj_respuesta.IdRespuesta) ? ConstantesClasificacionCasoAI.c_str_archivoDesconocido : p_obj_respuesta.IdRespuesta;
            string t_str_rutaArchivo = Path.Combine(
                a_str_rutaLogs,
                string.Format(ConstantesClasificacionCasoAI.c_str_formatoArchivoLog, t_str_idRespuesta, p_obj_solicitud.a_int_documento_numero));

            string t_str_contenido = string.Join(Environment.NewLine,
                new List<string>
                {
                    "=== PROMPT ===",
                    p_str_promptTexto,
                    "",
                    "=== RESPONSE ===",
                    p_obj_respuesta.Texto,
                    "",
                    "=== USO DE TOKENS ===",
                    $"Input tokens:  {t_job_uso?[ConstantesAnthropic.c_str_campoTokensEntrada]?.ToString() ?? "0"}",
                    $"Output tokens: {t_job_uso?[ConstantesAnthropic.c_str_campoTokensSalida]?.ToString() ?? "0"}",
                    $"Cache created: {t_job_uso?[ConstantesAnthropic.c_str_campoTokensCacheCreada]?.ToString() ?? "0"}",
                    $"Cache read:    {t_job_uso?[ConstantesAnthropic.c_str_campoTokensCacheLeida]?.ToString() ?? "0"}"
                });

            f_vd_escribirLog(t_str_rutaArchivo, t_str_contenido);
        }

        /// <summary>
        /// The file is named by local time in yyyyMMdd_HHmmss form and holds the response id and
        /// the raw text, so the unparsable reply can be inspected.
        /// </summary>
        private void f_log_parseError(RespuestaProveedorIA p_obj_respuesta)
        {
            f_asegurarDirectorioLog();
            string t_str_rutaArchivo = Path.Combine(
                a_str_rutaLogs,
                string.Format(
                    ConstantesClasificacionCasoAI.c_str_formatoArchivoError,
                    DateTime.Now.ToString("yyyyMMdd_HHmmss")));

            string t_str_contenido = "RESPONSE ID: " + p_obj_respuesta.IdRespuesta + Environment.NewLine + Environment.NewLine +
                                     "CONTENT RAW:" + Environment.NewLine + p_obj_respuesta.Texto;

            f_vd_escribirLog(t_str_rutaArchivo, t_str_contenido);
        }

        private void f_asegurarDirectorioLog()
        {
            a_archivo.f_vd_asegurarDirectorio(a_str_rutaLogs);
        }

        /// <summary>
        /// The file helper returns error text instead of throwing; any non-blank text becomes an
        /// IOException.
        /// </summary>
        private void f_vd_escribirLog(string p_str_rutaArchivo, string p_str_contenido)
        {
            string t_str_mensajeError = a_archivo.f_str_escribirArchivoUtf8(p_str_rutaArchivo, p_str_contenido, false);
            if (!string.IsNullOrWhiteSpace(t_str_mensajeError)) throw new IOException(t_str_mensajeError);
        }

        /// <summary>
        /// Wraps the prompt as the single content block of type 'text'; the provider places this
        /// list inside one user message.
        /// </summary>
        private List<object> f_obj_crearCargaUtil(SolicitudProveedorIA p_obj_solicitud)
        {
            return new List<object>
            {
                new { type = ConstantesAnthropic.c_str_tipoTexto, text = p_obj_solicitud.TextoPrompt }
            };
        }
    }
}
