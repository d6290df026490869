/*
 * Declares the contract for creating technical reports and related operations. Every creation
 * overload takes lists of ots, activities and users, a start date, a duration and three or four
 * text sections, and returns a string. The text sections come either as (comentario, mensaje)
 * tuples or as plain strings. Variants add a diagnostico section, an int service channel, time
 * control, or a flag that changes whether a state change happens. Other members deliver items to
 * an ot by id, list client services, return a report for the app by id, return default report
 * sections, change an ot's state, and move rich-text files of a report passed by reference.
 */
using capadatos;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Callers pick an overload by argument count and types. The tuple and string forms, and the
    /// three- and four-section forms, differ in parameter count or position types, so none of them
    /// collide.
    /// </summary>
    public interface IDiarioTecnico
    {      
        #region Metodos de creacion crearReporteTecnico largos

        /// <summary>
        /// Each of the trabajos, recomendaciones and compromisos sections carries two parts,
        /// comentario and mensaje, instead of one string. Coordinates are passed as strings in
        /// y-then-x order.
        /// </summary>
        string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x);
        /// <summary>
        /// This is the plain-string counterpart of the tuple overload with the same three sections.
        /// It has 15 parameters, one fewer than the diagnostico string overload, so the two cannot
        /// be confused.
        /// </summary>
        string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x);
        /// <summary>
        /// When p_bol_cambioEstado is omitted, the default comes from this declaration. Calls made
        /// through the interface therefore pass false whatever default the implementation declares.
        /// </summary>
        string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_diagnostico, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, bool p_bol_cambioEstado = false);
        /// <summary>
        /// The diagnostico section sits between recomendaciones and compromisos, so code adapted
        /// from the three-section form must insert it at that position.
        /// </summary>
        string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_diagnostico, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x);

        #endregion

        #region Metodos de creacion crearReporteTecnicoServ largos

        /// <summary>
        /// This has the same shape as the three-section tuple overload plus a trailing int
        /// p_canalAtencion.
        /// </summary>
        string f_str_crearReporteTecnicoServ(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion);
        string f_str_crearReporteTecnicoServ(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion);
        /// <summary>
        /// Only this Serv overload has an optional flag. Omitting it passes false when called
        /// through the interface.
        /// </summary>
        string f_str_crearReporteTecnicoServ(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_diagnostico, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion, bool p_bol_cambioEstado = false);
        /// <summary>
        /// The Serv signature with four plain-string sections ends with the channel int.
        /// </summary>
        string f_str_crearReporteTecnicoServ(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_diagnostico, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion);
        /// <summary>
        /// This takes the same arguments as the three-section tuple overload of
        /// f_str_crearReporteTecnico, but under a separate name, so callers choose it explicitly
        /// rather than by overload resolution.
        /// </summary>
        string f_str_crearReporteTecnicoConControlTiempos(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x);
        /// <summary>
        /// This is the plain-string form of the time-control creation.
        /// </summary>
        string f_str_crearReporteTecnicoConControlTiempos(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x);

        #endregion


        #region Metodo de creacion crearReporteTecnico corto
        /// <summary>
        /// Despite the region name, this overload needs more arguments than the three-section tuple
        /// one. Both the channel int and p_bol_omitirCambioEstado are required, with no default.
        /// </summary>
        string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, (string comentario, string mensaje) p_str_trabajos, (string comentario, string mensaje) p_str_recomendaciones, (string comentario, string mensaje) p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion, bool p_bol_omitirCambioEstado);
        /// <summary>
        /// This is the plain-string counterpart of the previous overload. It also requires the
        /// channel and the omit flag.
        /// </summary>
        string f_str_crearReporteTecnico(ArrayList p_lis_ots, ArrayList p_lis_actividad, ArrayList p_lis_usuario, DateTime p_dat_fechainicio, double p_dbl_duracion, string p_str_trabajos, string p_str_recomendaciones, string p_str_compromisos, bool p_bol_recordarrec, bool p_bol_recordarcom, string p_str_reporte_codigo, string p_str_numero, string p_str_comentario, string p_str_y, string p_str_x, int p_canalAtencion, bool p_bol_omitirCambioEstado);
        #endregion

        /// <summary>
        /// Items arrive as a JArray and are tied to a single ot id. The outcome is reported as a
        /// string.
        /// </summary>
        string f_str_entregarElementos(Int32 p_int_idOt, JArray p_jar_items);
        /// <summary>
        /// This takes no filter, so any narrowing of the client services happens inside the
        /// implementation.
        /// </summary>
        DataTable f_dtt_serviciosCliente();

        /// <summary>
        /// This takes a report id and returns a string rather than a JSON object type.
        /// </summary>
        string f_job_reporteApp(int idReporte);

        /// <summary>
        /// Método que obtiene las secciones seleccionadas por defecto de los reportes técnicos
        /// </summary>
        /// <returns>Lista de secciones seleccionadas por defecto</returns>
        string f_str_seccionesReporte();

        /// <summary>
        /// Cambia el estado al proxiom en ambiente de pruebas
        /// </summary>
        /// <param name="idOt"></param>
        void f_cambiarEstado(int idOt);

        /// <summary>
        /// The report is passed by ref, so the implementation can replace the caller's object as
        /// well as modify it.
        /// </summary>
        void f_str_moverArchivosTextoEnriquecido(ref capadatos.samm_datos.ort_reporteTecnico p_obj_reporte);
    }
}
