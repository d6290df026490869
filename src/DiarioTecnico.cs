/*
 * Creates technicians' service reports on work orders and serves their data to the app. Every
 * public creation overload forwards to fp_str_crearReporte, filling the arguments it lacks: a
 * missing diagnosis becomes (null, null), plain texts become (null, text), the channel defaults to
 * 0, and time control and state change default to false. The creation path checks the orders,
 * inserts the report, writes one programming row per order and technician, optionally moves each
 * order to its next state, and finally turns images embedded in the texts into files. The other
 * methods deliver order items, list the client's orders, return a report as JSON, give the default
 * sections and change an order's state.
 */
using capadatos.samm_datos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;

namespace renrevan
{
    /// <summary>
    /// Technicians' service reports on work orders. Every creation overload goes through fp_str_crearReporte;
    /// they differ only in the texts' form (plain or (comentario, mensaje)), the diagnosis, the attention
    /// channel, time control and whether the orders move to their next state.
    /// </summary>
    public class DiarioTecnico : IDiarioTecnico
    {
        /// <summary>
        /// Company id, passed to every query and insert so they act on that company's data.
        /// </summary>
        private readonly string a_str_eid;
        /// <summary>
        /// Passed with a_str_eid to inserts, to programming and to the file store.
        /// </summary>
        private readonly string a_str_uid;
        /// <summary>
        /// The acting user: creator of the report and of its files, and the technician used when no
        /// technicians are given.
        /// </summary>
        private readonly int a_int_usuario;

        /// <summary>
        /// The parameter order here is eid, uid, user, unlike the other services in this program,
        /// which take the user first.
        /// </summary>
        public DiarioTecnico(string p_str_eid, string p_str_uid, int p_int_usuario)
        {
            a_str_eid = p_str_eid;
            a_str_uid = p_str_uid;
            a_int_usuario = p_int_usuario;
        }

        #region Metodos de creacion

        /// <summary>
        /// Texts as (comentario, mensaje) pairs, with no diagnosis, channel 0, no time control and
        /// no state change.
        /// </summary>
        public string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, p_str_trabajos, p_str_recomendaciones, (null, null), p_str_compromisos, p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, 0, false, false); }

        /// <summary>
        /// Plain texts; each one becomes (null, text), so its comment column is left null.
        /// </summary>
        public string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, (null, p_str_trabajos), (null, p_str_recomendaciones), (null, null), (null, p_str_compromisos), p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, 0, false, false); }

        /// <summary>
        /// Tuple texts with a diagnosis; p_bol_cambioEstado is passed straight through and defaults
        /// to false.
        /// </summary>
        public string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_diagnostico, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, bool p_bol_cambioEstado = false)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, p_str_trabajos, p_str_recomendaciones, p_str_diagnostico, p_str_compromisos, p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, 0, false, p_bol_cambioEstado); }

        /// <summary>
        /// Plain texts with a diagnosis, channel 0, no time control and no state change.
        /// </summary>
        public string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_diagnostico, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, (null, p_str_trabajos), (null, p_str_recomendaciones), (null, p_str_diagnostico), (null, p_str_compromisos), p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, 0, false, false); }

        /// <summary>
        /// The Serv overloads are the only ones besides 381 and 384 that carry an attention
        /// channel; this one takes tuple texts and no diagnosis.
        /// </summary>
        public string f_str_crearReporteTecnicoServ(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, p_str_trabajos, p_str_recomendaciones, (null, null), p_str_compromisos, p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, p_canalAtencion, false, false); }

        /// <summary>
        /// Plain texts without a diagnosis, with the given channel.
        /// </summary>
        public string f_str_crearReporteTecnicoServ(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, (null, p_str_trabajos), (null, p_str_recomendaciones), (null, null), (null, p_str_compromisos), p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, p_canalAtencion, false, false); }

        /// <summary>
        /// Tuple texts with a diagnosis and a channel; the state change is optional and defaults to
        /// false.
        /// </summary>
        public string f_str_crearReporteTecnicoServ(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_diagnostico, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion, bool p_bol_cambioEstado = false)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, p_str_trabajos, p_str_recomendaciones, p_str_diagnostico, p_str_compromisos, p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, p_canalAtencion, false, p_bol_cambioEstado); }

        /// <summary>
        /// Plain texts with a diagnosis and a channel, and no state change.
        /// </summary>
        public string f_str_crearReporteTecnicoServ(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_diagnostico, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, (null, p_str_trabajos), (null, p_str_recomendaciones), (null, p_str_diagnostico), (null, p_str_compromisos), p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, p_canalAtencion, false, false); }

        /// <summary>
        /// The only overloads that turn time control on (the true before the last argument); tuple
        /// texts, channel 0.
        /// </summary>
        public string f_str_crearReporteTecnicoConControlTiempos(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, p_str_trabajos, p_str_recomendaciones, (null, null), p_str_compromisos, p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, 0, true, false); }

        /// <summary>
        /// Plain texts with time control on, channel 0 and no state change.
        /// </summary>
        public string f_str_crearReporteTecnicoConControlTiempos(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, (null, p_str_trabajos), (null, p_str_recomendaciones), (null, null), (null, p_str_compromisos), p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, 0, true, false); }

        /// <summary>
        /// The flag is inverted on the way down: passing p_bol_omitirCambioEstado = false gives
        /// p_bol_cambioEstado = true, so every order moves to its next state.
        /// </summary>
        public string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion, bool p_bol_omitirCambioEstado)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, p_str_trabajos, p_str_recomendaciones, (null, null), p_str_compromisos, p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, p_canalAtencion, false, !p_bol_omitirCambioEstado); }

        /// <summary>
        /// Plain-text form of the inverted flag; true leaves the orders in their current state.
        /// </summary>
        public string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion, bool p_bol_omitirCambioEstado)
        { return fp_str_crearReporte(p_lis_ots, p_lis_usuario, p_dat_fechainicio, p_dbl_duracion, (null, p_str_trabajos), (null, p_str_recomendaciones), (null, null), (null, p_str_compromisos), p_bol_recordarrec, p_bol_recordarcom, p_str_reporte_codigo, p_str_numero, p_str_comentario, p_str_y, p_str_x, p_canalAtencion, false, !p_bol_omitirCambioEstado); }

        /// <summary>
        /// The one creation path: checks the orders, writes the report, ties it to each order and technician
        /// (ort_programacion), moves rich-text images to files and, when asked, moves each order to its next state.
        /// Returns "ok|id" or "fallo|mensaje".
        /// </summary>
        private string fp_str_crearReporte(ArrayList p_lis_ots, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_diagnostico, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_int_canal, bool p_bol_controlTiempos, bool p_bol_cambioEstado)
        {
            // A null or empty list fails before anything is written.
            if (p_lis_ots == null || p_lis_ots.Count == 0) return "fallo|El reporte no tiene ordenes de trabajo";
            // All orders are checked before the insert, so one unknown order leaves nothing saved.
            // Each entry only needs to be something Convert.ToInt32 accepts, such as an int or
            // "12".
            foreach (object t_obj_ot in p_lis_ots)
                if (tablaBase.f_dtt_consultar("view_doc_documento_ot", "id = @p0", "", "id", a_str_eid, Convert.ToInt32(t_obj_ot)).Rows.Count == 0)
                    return "fallo|La orden de trabajo " + t_obj_ot + " no existe";
            // Each tuple splits in two: mensaje goes to the main text column and comentario to its
            // *Comentario column.
            ort_reporteTecnico l_obj_reporte = new ort_reporteTecnico(a_int_usuario)
            {
                a_str_reporteTecnico_codigo = p_str_reporte_codigo, a_str_numero = p_str_numero, a_dat_fechainicio_fh = p_dat_fechainicio, a_dbl_duracion = p_dbl_duracion,
                a_str_trabajos = p_str_trabajos.mensaje, a_str_trabajosComentario = p_str_trabajos.comentario,
                a_str_recomendaciones = p_str_recomendaciones.mensaje, a_str_recomendacionesComentario = p_str_recomendaciones.comentario,
                a_str_diagnostico = p_str_diagnostico.mensaje, a_str_diagnosticoComentario = p_str_diagnostico.comentario,
                a_str_compromisos = p_str_compromisos.mensaje, a_str_compromisosComentario = p_str_compromisos.comentario,
                a_bol_recordarRecomendaciones = p_bol_recordarrec, a_bol_recordarCompromisos = p_bol_recordarcom, a_str_comentario = p_str_comentario,
                a_str_latitud = p_str_y, a_str_longitud = p_str_x, a_int_id_canalAtencion = p_int_canal, a_bol_controlTiempos = p_bol_controlTiempos, a_int_id_usuario = a_int_usuario
            };
            // Every later step reads l_obj_reporte.a_int_id, so none of them may move before this
            // insert.
            string l_str_error = l_obj_reporte.f_strInsertar(a_str_uid, a_str_eid);
            // A failed insert returns before any programming rows are written.
            if (l_str_error != "") return "fallo|" + l_str_error;
            // With no technicians given, the report is programmed for the current user alone.
            ArrayList l_lis_usuarios = p_lis_usuario == null || p_lis_usuario.Count == 0 ? new ArrayList { a_int_usuario } : p_lis_usuario;
            // Orders are handled one at a time: first all of an order's programming rows, then its
            // state change.
            foreach (object t_obj_ot in p_lis_ots)
            {
                // One row for each order and technician pair, of type reportada, dated at the
                // report's start. For example, 2 orders and 3 technicians give 6 calls.
                foreach (object t_obj_usuario in l_lis_usuarios)
                    ort_reporteTecnico.f_int_programar(l_obj_reporte.a_int_id, Convert.ToInt32(t_obj_ot), Convert.ToInt32(t_obj_usuario), (int)enu_tipoProgramacion.reportada, p_dat_fechainicio, a_str_eid, a_str_uid);
                // Only when the caller asked for it; an order with no next state is left as it is
                // (see f_cambiarEstado).
                if (p_bol_cambioEstado) f_cambiarEstado(Convert.ToInt32(t_obj_ot));
            }
            // Runs last because the file names and the file owner use the report id. It changes
            // texts already inserted, so it saves the report a second time when any image was
            // moved.
            f_str_moverArchivosTextoEnriquecido(ref l_obj_reporte);
            // The id is the one from the insert; rich-text replacements do not change it.
            return "ok|" + l_obj_reporte.a_int_id;
        }

        #endregion

        /// <summary>Sets the delivered quantity of each item ({id, cantidad}) of order p_int_idOt. Returns "ok|n delivered" or "fallo|mensaje".</summary>
        public string f_str_entregarElementos(Int32 p_int_idOt, JArray p_jar_items)
        {
            // A null or empty array fails with nothing delivered.
            if (p_jar_items == null || p_jar_items.Count == 0) return "fallo|No hay elementos para entregar";
            // The sum of what f_int_entregarItem returns for each item.
            int l_int_entregados = 0;
            // Items are delivered in array order, so an item that fails the check below stops the
            // loop, and the items before it have already been delivered.
            foreach (JToken t_jtk_item in p_jar_items)
            {
                // Both keys are needed before the casts below read them.
                if (t_jtk_item["id"] == null || t_jtk_item["cantidad"] == null) return "fallo|Cada elemento necesita id y cantidad";
                // For example, three items whose calls return 1, 1 and 0 add up to 2.
                l_int_entregados += ort_reporteTecnico.f_int_entregarItem(p_int_idOt, (int)t_jtk_item["id"], (double)t_jtk_item["cantidad"]);
            }
            // Success needs the sum to equal the item count: with 2 against 3, the result is
            // "fallo" even though two items were delivered.
            return l_int_entregados == p_jar_items.Count ? "ok|" + l_int_entregados : "fallo|Elementos que no son de la orden " + p_int_idOt;
        }

        /// <summary>Work orders of the current user's client.</summary>
        public DataTable f_dtt_serviciosCliente()
        {
            // The current user's id is passed so the data layer can pick that user's client.
            return ort_reporteTecnico.f_dtt_serviciosCliente(a_int_usuario, a_str_eid);
        }

        /// <summary>The report with its orders and technicians, as JSON text; "fallo|..." for an unknown report.</summary>
        public string f_job_reporteApp(int idReporte)
        {
            // Loads the report by id; a report that loads with id 0 is treated as unknown.
            ort_reporteTecnico l_obj_reporte = new ort_reporteTecnico(idReporte, a_int_usuario);
            // This result is a "fallo|..." string, not JSON, so callers must check which one they
            // got before parsing.
            if (l_obj_reporte.a_int_id == 0) return "fallo|El reporte " + idReporte + " no existe";
            // Only these fields go out; the comment columns of each section and the coordinates
            // are left out.
            JObject l_job = JObject.FromObject(new
            {
                id = l_obj_reporte.a_int_id, codigo = l_obj_reporte.a_str_reporteTecnico_codigo, fecha = l_obj_reporte.a_dat_fechainicio_fh, duracion = l_obj_reporte.a_dbl_duracion,
                trabajos = l_obj_reporte.a_str_trabajos, recomendaciones = l_obj_reporte.a_str_recomendaciones, diagnostico = l_obj_reporte.a_str_diagnostico, compromisos = l_obj_reporte.a_str_compromisos,
                comentario = l_obj_reporte.a_str_comentario, canal = l_obj_reporte.a_int_id_canalAtencion
            });
            // One entry per order and technician pair, as written at creation. The column is
            // bracketed because its name contains a dot.
            l_job["programacion"] = JArray.FromObject(tablaBase.f_dtt_consultar("view_ort_programacion", "id_reporteTecnico = @p0", "id", "[id_documento.ot], id_usuario", a_str_eid, idReporte));
            // Formatting.None yields compact JSON text on a single line.
            return l_job.ToString(Formatting.None);
        }

        /// <summary>The sections selected by default (config ort/seccionesReporte), or all four.</summary>
        public string f_str_seccionesReporte()
        {
            // Only the first active row is used.
            DataTable l_dtt = gen_config.f_dttgen_configes("modulo = 'ort' and config = 'seccionesReporte' and active = 1", "", "valor", a_str_eid);
            // A null, DBNull or empty value makes `as string` or the emptiness check fail, and the
            // four section names are returned joined by commas.
            return l_dtt.Rows.Count > 0 && !string.IsNullOrEmpty(l_dtt.Rows[0]["valor"] as string) ? (string)l_dtt.Rows[0]["valor"] : "trabajos,recomendaciones,diagnostico,compromisos";
        }

        /// <summary>Moves order idOt to the next state of its document type, if any.</summary>
        public void f_cambiarEstado(int idOt)
        {
            // 0 means the order's document type has no next state.
            int l_int_estado = ort_reporteTecnico.f_int_estadoSiguiente(idOt);
            // Nothing is loaded or saved in that case.
            if (l_int_estado == 0) return;
            // The whole document is loaded so that the update writes it back with only the state
            // changed.
            doc_documento l_obj_documento = new doc_documento(idOt, a_int_usuario);
            l_obj_documento.a_int_id_estadoTipoDocumento = l_int_estado;
            l_obj_documento.f_strActualizar();
        }

        /// <summary>Saves the images embedded (data URIs) in the report's texts as files of the report and points the texts at them.</summary>
        public void f_str_moverArchivosTextoEnriquecido(ref ort_reporteTecnico p_obj_reporte)
        {
            // Copied to a local because a lambda cannot capture a ref parameter; the copy is the
            // same object, so changes reach the caller.
            ort_reporteTecnico l_obj_reporte = p_obj_reporte;
            // The file store the images are saved to.
            IArchivo l_obj_archivo = FabricaArchivo.f_obj_obtenerArchivo(a_int_usuario, a_str_eid, a_str_uid);
            // The counter is shared by all four texts, so numbering continues across sections
            // rather than restarting in each one.
            int l_int_n = 0;
            // Set only when at least one image was saved, so the report is not updated when
            // nothing changed.
            bool l_bol_cambio = false;
            // Runs once for each embedded image found.
            MatchEvaluator l_mev = t_mat =>
            {
                // Group 1 is the image subtype. For example, the second image of report 42, if it
                // is a png, is named "texto_42_2.png".
                string t_str_nombre = "texto_" + l_obj_reporte.a_int_id + "_" + (++l_int_n) + "." + t_mat.Groups[1].Value;
                // Group 2, the base64 payload, is decoded and saved against the report.
                string t_str_res = l_obj_archivo.f_str_guardarArchivo(Convert.FromBase64String(t_mat.Groups[2].Value), "ort_reporteTecnico", l_obj_reporte.a_int_id, "Imagen de texto enriquecido", t_str_nombre, a_int_usuario, a_str_eid);
                // A save that does not start with "ok" keeps the original data URI, so that image
                // stays embedded in the text.
                if (!t_str_res.StartsWith("ok")) return t_mat.Value;
                // Marks that the texts changed, so the report is saved at the end.
                l_bol_cambio = true;
                // Only the src attribute is rewritten; the rest of the tag stays untouched.
                return "src=\"" + t_str_nombre + "\"";
            };
            // Matches only double-quoted src attributes carrying base64 data URIs of an image
            // type.
            Regex l_rgx = new Regex("src=\"data:image/(\\w+);base64,([^\"]+)\"");
            // Null texts stay null; the sections are rewritten in this order: trabajos,
            // recomendaciones, diagnostico, compromisos.
            l_obj_reporte.a_str_trabajos = l_obj_reporte.a_str_trabajos == null ? null : l_rgx.Replace(l_obj_reporte.a_str_trabajos, l_mev);
            l_obj_reporte.a_str_recomendaciones = l_obj_reporte.a_str_recomendaciones == null ? null : l_rgx.Replace(l_obj_reporte.a_str_recomendaciones, l_mev);
            l_obj_reporte.a_str_diagnostico = l_obj_reporte.a_str_diagnostico == null ? null : l_rgx.Replace(l_obj_reporte.a_str_diagnostico, l_mev);
            l_obj_reporte.a_str_compromisos = l_obj_reporte.a_str_compromisos == null ? null : l_rgx.Replace(l_obj_reporte.a_str_compromisos, l_mev);
            // The saved report gets the rewritten texts, which point at the stored files.
            if (l_bol_cambio) l_obj_reporte.f_strActualizar();
        }
    }
}
