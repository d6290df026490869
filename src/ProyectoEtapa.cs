/*
 * Manages project stages: creating and editing them, changing budget, start and finish fields,
 * finding a stage by its description and dates, deactivating it, and suggesting a start date for
 * the next stage of a project. Creating and editing both go through fp_str_guardar, which checks
 * the stage against its project's estimated dates, writes the stage, and then writes its one
 * active link row in doc_documento_proyecto_etapa. The narrower updates and deactivation go
 * through fp_str_actualizar, which loads the stage, applies one change and writes it. No state is
 * kept between calls beyond the user id and eid fixed at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Stages of projects (pro_etapa), each linked to its project (the project's document) through
    /// doc_documento_proyecto_etapa. FabricaProyectoEtapa hands it out; as an id interpreter it reads
    /// stage codes (etapa_codigo). Results are "ok|id" or "fallo|mensaje".
    /// </summary>
    internal class ProyectoEtapa : IProyectoEtapa
    {
        /// <summary>
        /// Passed to every entity constructor this class calls, for the stage, the project and the
        /// link rows.
        /// </summary>
        private readonly int id_usuarioActual;
        /// <summary>
        /// Passed to every query and insert this class makes.
        /// </summary>
        private readonly string eid;

        public ProyectoEtapa(int id_usuarioActual, string eid)
        {
            this.id_usuarioActual = id_usuarioActual;
            this.eid = eid;
        }

        /// <summary>Creates the stage and links it to project p_int_id_proyecto (see fp_str_guardar).</summary>
        public string f_str_crearEtapa(string p_str_etapa, string p_str_etapa_codigo, string p_str_descripcion, DateTime p_dat_fechaInicioPlaneada, DateTime p_dat_fechaInicioProyectada, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinPlaneada, DateTime p_dat_fechaFinProyectada, DateTime p_dat_fechaFinReal, int p_int_orden, int p_int_completado, double p_dbl_porcentajePresupuesto, double p_dbl_valorPresupuesto, int p_int_id_proyecto)
        {
            // A freshly built pro_etapa has a_int_id 0, so fp_str_guardar inserts it instead of
            // updating.
            return fp_str_guardar(new pro_etapa(id_usuarioActual), p_str_etapa, p_str_etapa_codigo, p_str_descripcion, p_dat_fechaInicioPlaneada, p_dat_fechaInicioProyectada, p_dat_fechaInicioReal, p_dat_fechaFinPlaneada, p_dat_fechaFinProyectada, p_dat_fechaFinReal, p_int_orden, p_int_completado, p_dbl_porcentajePresupuesto, p_dbl_valorPresupuesto, p_int_id_proyecto);
        }

        public DataTable f_dtt_consultarEtapa(string p_str_consulta, string campos)
        {
            // The second argument is passed as "", and the caller's filter and field list go
            // through unchanged.
            return pro_etapa.f_dttpro_etapas(p_str_consulta, "", campos, eid);
        }

        /// <summary>Rewrites stage id and moves its link to project p_int_id_proyecto (see fp_str_guardar).</summary>
        public string f_str_editarEtapa(int id, string p_str_etapa, string p_str_etapa_codigo, string p_str_descripcion, DateTime p_dat_fechaInicioPlaneada, DateTime p_dat_fechaInicioProyectada, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinPlaneada, DateTime p_dat_fechaFinProyectada, DateTime p_dat_fechaFinReal, int p_int_orden, int p_int_completado, double p_dbl_porcentajePresupuesto, double p_dbl_valorPresupuesto, int p_int_id_proyecto)
        {
            // An a_int_id of 0 after loading is taken to mean there is no such stage. The edit
            // stops there, so it never inserts.
            pro_etapa t_obj_etapa = new pro_etapa(id, id_usuarioActual);
            if (t_obj_etapa.a_int_id == 0) return respuesta.fallo + "|No existe la etapa " + id;
            return fp_str_guardar(t_obj_etapa, p_str_etapa, p_str_etapa_codigo, p_str_descripcion, p_dat_fechaInicioPlaneada, p_dat_fechaInicioProyectada, p_dat_fechaInicioReal, p_dat_fechaFinPlaneada, p_dat_fechaFinProyectada, p_dat_fechaFinReal, p_int_orden, p_int_completado, p_dbl_porcentajePresupuesto, p_dbl_valorPresupuesto, p_int_id_proyecto);
        }

        public string f_str_agregarPresupuesto(int id, double p_dbl_porcentajePresupuesto, double p_dbl_valorPresupuesto)
        {
            // Only the two budget fields change. Unlike fp_str_guardar, this does not check the
            // project or its dates.
            return fp_str_actualizar(id, e => { e.a_dbl_porcentajePresupuesto = p_dbl_porcentajePresupuesto; e.a_dbl_valorPresupuesto = p_dbl_valorPresupuesto; });
        }

        public string f_str_iniciarEtapa(int id, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinProyectada)
        {
            // Only the real start and projected end are written. Nothing here checks them against
            // the planned dates or the project's dates.
            return fp_str_actualizar(id, e => { e.a_dat_fechaInicioReal_ff = p_dat_fechaInicioReal; e.a_dat_fechaFinProyectada_ff = p_dat_fechaFinProyectada; });
        }

        public string f_str_terminarEtapa(int id, DateTime p_dat_fechaFinReal, int p_int_completado)
        {
            // p_int_completado is stored as given, with no range check here.
            return fp_str_actualizar(id, e => { e.a_dat_fechaFinReal_ff = p_dat_fechaFinReal; e.a_int_completado = p_int_completado; });
        }

        /// <summary>
        /// Finds the stage from its data: the first active stage of the company with description
        /// p_str_descripcion and these six dates (DateTime.MinValue stands for a date not set).
        /// Returns "ok|id" or "fallo|No existe la etapa ...".
        /// </summary>
        public string f_str_determinarEtapa(string p_str_descripcion, DateTime p_dat_fechaInicioPlaneada, DateTime p_dat_fechaInicioProyectada, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinPlaneada, DateTime p_dat_fechaFinProyectada, DateTime p_dat_fechaFinReal)
        {
            string[] t_strV_columnas = { "fechaInicioPlaneada_ff", "fechaInicioProyectada_ff", "fechaInicioReal_ff", "fechaFinPlaneada_ff", "fechaFinProyectada_ff", "fechaFinReal_ff" };
            DateTime[] t_datV_fechas = { p_dat_fechaInicioPlaneada, p_dat_fechaInicioProyectada, p_dat_fechaInicioReal, p_dat_fechaFinPlaneada, p_dat_fechaFinProyectada, p_dat_fechaFinReal };
            List<object> t_lst_valores = new List<object> { p_str_descripcion ?? "" };
            string t_str_filtro = "active = 1 and descripcion = @p0";
            for (int i = 0; i < t_strV_columnas.Length; i++)
            {
                t_str_filtro += " and " + t_strV_columnas[i] + (t_datV_fechas[i] == DateTime.MinValue ? " is null" : " = @p" + t_lst_valores.Count);
                if (t_datV_fechas[i] != DateTime.MinValue) t_lst_valores.Add(t_datV_fechas[i]);
            }
            // The "top 1 id" field list and the "id" ordering mean that when several stages match,
            // the one with the lowest id is returned.
            DataTable t_dtt = tablaBase.f_dtt_consultar("pro_etapa", t_str_filtro, "id", "top 1 id", eid, t_lst_valores.ToArray());
            return t_dtt.Rows.Count > 0 ? respuesta.ok + "|" + t_dtt.Rows[0]["id"] : respuesta.fallo + "|No existe la etapa " + p_str_descripcion;
        }

        /// <summary>Deactivates the stage; then its rows in the link tables (its project's, its activities') are deleted.</summary>
        public string f_str_Desactivar(int p_int_id)
        {
            // Deactivation reuses fp_str_actualizar, so an unknown id fails here with "No existe
            // la etapa".
            string t_str_resultado = fp_str_actualizar(p_int_id, e => e.a_bol_active = false);
            if (t_str_resultado.StartsWith(respuesta.ok + "|"))
                samm_logica.Aplicacion.s_eliminarDatosDeIntermedias("pro_etapa", p_int_id, id_usuarioActual, eid);
            return t_str_resultado;
        }

        /// <summary>
        /// The date a new stage of the project could start: the day after the latest planned end of
        /// its active stages, or the project's estimated start when it has none; "" when there is no
        /// such project.
        /// </summary>
        public string f_str_obtener_fecha_sugerida(int p_int_idproyecto)
        {
            doc_documento_proyecto t_obj_proyecto = new doc_documento_proyecto(p_int_idproyecto, id_usuarioActual);
            // The project is loaded first so that its estimated start is available as the
            // fallback.
            if (t_obj_proyecto.a_int_id == 0) return "";
            // Only active stages that have an active link to this project and a planned end count.
            // They are sorted newest first, and only the top row is read.
            DataTable t_dtt = tablaBase.f_dtt_consultar("pro_etapa", "active = 1 and fechaFinPlaneada_ff is not null and id in (select id_etapa from doc_documento_proyecto_etapa where active = 1 and [id_documento.proyecto] = @p0)",
                "fechaFinPlaneada_ff desc", "top 1 fechaFinPlaneada_ff", eid, p_int_idproyecto);
            // If the latest planned end is day D, the suggestion is D plus one day. Whichever date
            // is chosen is returned as a string through DateTime.ToString.
            return (t_dtt.Rows.Count > 0 ? Convert.ToDateTime(t_dtt.Rows[0]["fechaFinPlaneada_ff"]).AddDays(1) : t_obj_proyecto.a_dat_fechaInicioEstimada_ff).ToString();
        }

        /// <summary>The id of the stage with code identificador (etapa_codigo); 0 when there is none.</summary>
        public int f_int_obtenerID(string identificador)
        {
            return new ConsultaBD().f_int_buscarValor("etapa_codigo", identificador, "pro_etapa");
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            // Only code-to-id lookup is implemented. This method and the two list methods below
            // throw NotSupportedException on every call.
            throw new NotSupportedException();
        }

        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotSupportedException();
        }

        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes the stage (inserts it when new) and links it to project p_int_id_proyecto, moving an
        /// existing link. The planned start may not come after the planned end, nor lie outside the
        /// project's estimated dates.
        /// </summary>
        private string fp_str_guardar(pro_etapa p_obj_etapa, string p_str_etapa, string p_str_etapa_codigo, string p_str_descripcion, DateTime p_dat_fechaInicioPlaneada, DateTime p_dat_fechaInicioProyectada, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinPlaneada, DateTime p_dat_fechaFinProyectada, DateTime p_dat_fechaFinReal, int p_int_orden, int p_int_completado, double p_dbl_porcentajePresupuesto, double p_dbl_valorPresupuesto, int p_int_id_proyecto)
        {
            // The project is checked before any date rule, so an unknown project fails even when
            // the dates are wrong too.
            doc_documento_proyecto t_obj_proyecto = new doc_documento_proyecto(p_int_id_proyecto, id_usuarioActual);
            if (t_obj_proyecto.a_int_id == 0) return respuesta.fallo + "|No existe el proyecto " + p_int_id_proyecto;
            // An equal planned start and end is allowed; only a start strictly after the end is
            // refused.
            if (p_dat_fechaInicioPlaneada > p_dat_fechaFinPlaneada) return respuesta.fallo + "|La fecha de inicio es mayor que la de fin";
            // This has no DateTime.MinValue guard. If the project's estimated start is unset, any
            // planned start passes.
            if (p_dat_fechaInicioPlaneada < t_obj_proyecto.a_dat_fechaInicioEstimada_ff) return respuesta.fallo + "|La etapa no puede iniciar antes del proyecto";
            // A project estimated end of DateTime.MinValue means "not set" and skips this check.
            // Otherwise, if the project ends on day 30, a stage ending on day 31 is refused.
            if (t_obj_proyecto.a_dat_fechaFinEstimada_ff > DateTime.MinValue && p_dat_fechaFinPlaneada > t_obj_proyecto.a_dat_fechaFinEstimada_ff) return respuesta.fallo + "|La etapa no puede terminar después del proyecto";

            p_obj_etapa.a_str_etapa = p_str_etapa;
            p_obj_etapa.a_str_etapa_codigo = p_str_etapa_codigo;
            p_obj_etapa.a_str_descripcion = p_str_descripcion;
            p_obj_etapa.a_dat_fechaInicioPlaneada_ff = p_dat_fechaInicioPlaneada;
            p_obj_etapa.a_dat_fechaInicioProyectada_ff = p_dat_fechaInicioProyectada;
            p_obj_etapa.a_dat_fechaInicioReal_ff = p_dat_fechaInicioReal;
            p_obj_etapa.a_dat_fechaFinPlaneada_ff = p_dat_fechaFinPlaneada;
            p_obj_etapa.a_dat_fechaFinProyectada_ff = p_dat_fechaFinProyectada;
            p_obj_etapa.a_dat_fechaFinReal_ff = p_dat_fechaFinReal;
            p_obj_etapa.a_int_orden = p_int_orden;
            p_obj_etapa.a_int_completado = p_int_completado;
            p_obj_etapa.a_dbl_porcentajePresupuesto = p_dbl_porcentajePresupuesto;
            p_obj_etapa.a_dbl_valorPresupuesto = p_dbl_valorPresupuesto;
            // The license is fetched once and used for both the stage insert and the link insert
            // below.
            string t_str_licencia = FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false);
            // Rows with id 0 are inserted and loaded rows are updated. Both the link and the
            // result below read a_int_id after this call.
            string t_str_error = p_obj_etapa.a_int_id == 0 ? p_obj_etapa.f_strInsertar(t_str_licencia, eid) : p_obj_etapa.f_strActualizar();
            if (t_str_error == "")
            {
                // The stage's active link is looked up by stage id, not by project. An existing
                // link is rewritten to point at p_int_id_proyecto, so moving a stage does not add
                // a second active link.
                DataTable t_dtt_enlace = tablaBase.f_dtt_consultar("doc_documento_proyecto_etapa", "active = 1 and id_etapa = @p0", "id", "top 1 id", eid, p_obj_etapa.a_int_id);
                doc_documento_proyecto_etapa t_obj_enlace = t_dtt_enlace.Rows.Count > 0 ? new doc_documento_proyecto_etapa(Convert.ToInt32(t_dtt_enlace.Rows[0]["id"]), id_usuarioActual) : new doc_documento_proyecto_etapa(id_usuarioActual);
                t_obj_enlace.a_int_id_etapa = p_obj_etapa.a_int_id;
                t_obj_enlace.a_int_id_documento_proyecto = p_int_id_proyecto;
                // The link is written only if the stage write returned no error. The empty string
                // means success here, as in every write in this class.
                t_str_error = t_obj_enlace.a_int_id == 0 ? t_obj_enlace.f_strInsertar(t_str_licencia, eid) : t_obj_enlace.f_strActualizar();
            }
            // If the link write fails, the result is fallo, although the stage row has already
            // been written.
            return t_str_error == "" ? respuesta.ok + "|" + p_obj_etapa.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>Applies p_act_cambio to stage p_int_id and writes it.</summary>
        private string fp_str_actualizar(int p_int_id, Action<pro_etapa> p_act_cambio)
        {
            // Shared by the budget, start, finish and deactivate methods, each of which passes
            // only the fields it changes.
            pro_etapa t_obj_etapa = new pro_etapa(p_int_id, id_usuarioActual);
            if (t_obj_etapa.a_int_id == 0) return respuesta.fallo + "|No existe la etapa " + p_int_id;
            p_act_cambio(t_obj_etapa);
            string t_str_error = t_obj_etapa.f_strActualizar();
            // On success this returns the id that was asked for, which is the loaded stage's id.
            return t_str_error == "" ? respuesta.ok + "|" + p_int_id : respuesta.fallo + "|" + t_str_error;
        }
    }
}
