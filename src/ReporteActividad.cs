/*
 * Records executors' progress reports on activity sessions and refuses any report whose time span
 * overlaps another of the same executor. Every save goes through fp_str_guardar, which runs the
 * overlap query f_dtt_cruces over start to start plus duration hours. It then inserts a report
 * whose id is 0 or updates one loaded by id. Batch creation first validates the whole table,
 * against stored reports and against earlier rows, then saves row by row. The interface members
 * are implemented explicitly, so they are reachable only through IReporteActividad.
 */
using System;
using System.Collections.Generic;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Progress reports of executors on activity sessions: created, edited, turned on or off, an
    /// executor's reports may not overlap in time; the project cost sums hours times executor cost.
    /// </summary>
    internal class ReporteActividad : IReporteActividad
    {
        private int id_usuarioActual;
        private String eid;

        public ReporteActividad(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        /// <summary>Stores the report's values in p_obj_reporte and inserts it (new) or updates it; "ok|id" or "fallo|message".</summary>
        private string fp_str_guardar(pro_reporteActividad p_obj_reporte, int p_int_id_actividad, int p_int_id_sesionActividad, int p_int_id_ejecutores, int p_int_id_sucursal, DateTime p_dat_fechaInicio, double p_dbl_duracion, string p_str_texto, double p_dbl_porcentajeAvance)
        {
            // Duration is in hours, so a start of 08:00 with 1.5 ends at 09:30. The report's own
            // id (0 when new) goes to the query. The check runs before any field is assigned, so
            // on overlap p_obj_reporte stays as it was.
            if (pro_reporteActividad.f_dtt_cruces(p_int_id_ejecutores, p_dat_fechaInicio, p_dat_fechaInicio.AddHours(p_dbl_duracion), p_obj_reporte.a_int_id).Rows.Count > 0)
                return respuesta.fallo.ToString() + "|El reporte se cruza con otro del ejecutor";
            p_obj_reporte.a_int_id_actividad = p_int_id_actividad;
            p_obj_reporte.a_int_id_sesionActividad = p_int_id_sesionActividad;
            p_obj_reporte.a_int_id_ejecutores = p_int_id_ejecutores;
            p_obj_reporte.a_int_id_sucursal = p_int_id_sucursal;
            p_obj_reporte.a_dat_fechaInicio = p_dat_fechaInicio;
            p_obj_reporte.a_dbl_duracion = p_dbl_duracion;
            p_obj_reporte.a_str_texto = p_str_texto;
            p_obj_reporte.a_dbl_porcentajeAvance = p_dbl_porcentajeAvance;
            // A report with id 0 is inserted, which needs the license; any other id is updated.
            // The answer reads a_int_id after the save.
            string t_str_buffer = p_obj_reporte.a_int_id == 0
                ? p_obj_reporte.f_strInsertar(FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false), eid)
                : p_obj_reporte.f_strActualizar();
            return t_str_buffer.Equals("") ? respuesta.ok.ToString() + "|" + p_obj_reporte.a_int_id.ToString() : respuesta.fallo.ToString() + "|" + t_str_buffer;
        }

        string IReporteActividad.f_str_crear_reporteActividad(int p_int_id_actividad, int p_int_id_sesionActividad, int p_int_id_ejecutores, int p_int_id_sucursal, DateTime p_dat_fechaInicio, double p_dbl_duracion, string p_str_texto, double p_dbl_porcentajeAvance)
        {
            // A fresh report has id 0, so fp_str_guardar takes the insert path.
            return fp_str_guardar(new pro_reporteActividad(id_usuarioActual), p_int_id_actividad, p_int_id_sesionActividad, p_int_id_ejecutores, p_int_id_sucursal, p_dat_fechaInicio, p_dbl_duracion, p_str_texto, p_dbl_porcentajeAvance);
        }

        DataTable IReporteActividad.t_dtt_consultarReporteActividad(string p_str_filtro, string p_str_campos)
        {
            return pro_reporteActividad.f_dttpro_reporteActividades(p_str_filtro, "", p_str_campos, eid);
        }

        string IReporteActividad.f_str_editar_ReporteActividad(int id, int p_int_id_actividad, int p_int_id_sesionActividad, int p_int_id_ejecutores, int p_int_id_sucursal, DateTime p_dat_fechaInicio, double p_dbl_duracion, string p_str_texto, double p_dbl_porcentajeAvance)
        {
            pro_reporteActividad t_obj_reporte = new pro_reporteActividad(id, id_usuarioActual);
            // A loaded report whose a_int_id is 0 is treated as missing.
            if (t_obj_reporte.a_int_id == 0) return respuesta.fallo.ToString() + "|No existe el reporte " + id.ToString();
            return fp_str_guardar(t_obj_reporte, p_int_id_actividad, p_int_id_sesionActividad, p_int_id_ejecutores, p_int_id_sucursal, p_dat_fechaInicio, p_dbl_duracion, p_str_texto, p_dbl_porcentajeAvance);
        }

        string IReporteActividad.f_str_activarDesactivar_ReporteActividad(int id, bool p_bol_active)
        {
            // Unlike editing, no existence check is made here. The flag is saved by f_strActivar,
            // and any message it returns becomes the failure.
            pro_reporteActividad t_obj_reporte = new pro_reporteActividad(id, id_usuarioActual);
            t_obj_reporte.a_bol_active = p_bol_active;
            string t_str_buffer = t_obj_reporte.f_strActivar();
            return t_str_buffer.Equals("") ? respuesta.ok.ToString() + "|" + id.ToString() : respuesta.fallo.ToString() + "|" + t_str_buffer;
        }

        bool IReporteActividad.f_str_validarReporteActividad(int p_int_id_ejecutor, DateTime p_dat_fecInicio, double p_dbl_duracion)
        {
            // True when the executor's span, from start to start plus duration hours, overlaps no
            // stored report. The query gets 0 as the report id, as in batch validation.
            return pro_reporteActividad.f_dtt_cruces(p_int_id_ejecutor, p_dat_fecInicio, p_dat_fecInicio.AddHours(p_dbl_duracion), 0).Rows.Count == 0;
        }

        double IReporteActividad.f_dbl_obtenerCostosReportes(int p_int_id_proyecto)
        {
            return pro_reporteActividad.f_dbl_costoProyecto(p_int_id_proyecto);
        }

        /// <summary>
        /// Creates one report per row (columns id_sesionActividad, id_ejecutores, id_sucursal,
        /// fechaInicio, duracion, texto, porcentajeAvance; the activity is the session's) once the
        /// whole table validates; "ok|id,id..." or "fallo|message".
        /// </summary>
        string IReporteActividad.f_crear_reporteXmultiple_sesiones(DataTable p_dtt_reportes_sesiones)
        {
            // The validator is an explicit interface member, so it is called through a cast of
            // this. Any answer but "ok" is the failing row's message.
            string t_str_validar = ((IReporteActividad)this).f_str_validar_reporteXmultiple_sesiones(p_dtt_reportes_sesiones);
            if (!t_str_validar.Equals("ok")) return respuesta.fallo.ToString() + "|" + t_str_validar;
            List<string> t_lst_ids = new List<string>();
            foreach (DataRow t_drw in p_dtt_reportes_sesiones.Rows)
            {
                int t_int_sesion = Convert.ToInt32(t_drw["id_sesionActividad"]);
                // The activity comes from the session loaded by id, not from the row. Each save
                // still rechecks overlaps against the database, which by then holds the rows saved
                // before.
                string t_str_buffer = fp_str_guardar(new pro_reporteActividad(id_usuarioActual), new pro_SesionActividad(t_int_sesion, id_usuarioActual).a_int_id_actividad, t_int_sesion,
                    Convert.ToInt32(t_drw["id_ejecutores"]), Convert.ToInt32(t_drw["id_sucursal"]), Convert.ToDateTime(t_drw["fechaInicio"]), Convert.ToDouble(t_drw["duracion"]),
                    t_drw["texto"].ToString(), Convert.ToDouble(t_drw["porcentajeAvance"]));
                // Stops at the first failed save and returns its message. Reports already saved
                // for earlier rows are not undone here.
                if (!t_str_buffer.StartsWith(respuesta.ok.ToString())) return t_str_buffer;
                // Keeps the id after the bar, so rows saved as 12 and 13 answer "ok|12,13".
                t_lst_ids.Add(t_str_buffer.Split('|')[1]);
            }
            return respuesta.ok.ToString() + "|" + string.Join(",", t_lst_ids);
        }

        /// <summary>"ok", or the first row whose executor already reports at that time or whose span overlaps an earlier row of the same executor.</summary>
        string IReporteActividad.f_str_validar_reporteXmultiple_sesiones(DataTable p_dtt_reportes_sesiones)
        {
            for (int i = 0; i < p_dtt_reportes_sesiones.Rows.Count; i++)
            {
                DataRow t_drw = p_dtt_reportes_sesiones.Rows[i];
                int t_int_ejecutor = Convert.ToInt32(t_drw["id_ejecutores"]);
                DateTime t_dat_inicio = Convert.ToDateTime(t_drw["fechaInicio"]), t_dat_fin = t_dat_inicio.AddHours(Convert.ToDouble(t_drw["duracion"]));
                // First checks the executor's stored reports against this row's span.
                bool t_bol_cruce = pro_reporteActividad.f_dtt_cruces(t_int_ejecutor, t_dat_inicio, t_dat_fin, 0).Rows.Count > 0;
                // Then compares with each earlier row until an overlap is found. Spans overlap
                // when each starts before the other ends, so touching spans pass. A row at 08:00
                // for 2 hours and one at 10:00 do not overlap, but one at 09:00 does.
                for (int j = 0; j < i && !t_bol_cruce; j++)
                {
                    DataRow t_drwOtro = p_dtt_reportes_sesiones.Rows[j];
                    DateTime t_dat_otro = Convert.ToDateTime(t_drwOtro["fechaInicio"]);
                    t_bol_cruce = Convert.ToInt32(t_drwOtro["id_ejecutores"]) == t_int_ejecutor && t_dat_otro < t_dat_fin && t_dat_otro.AddHours(Convert.ToDouble(t_drwOtro["duracion"])) > t_dat_inicio;
                }
                // Rows are counted from 1 in the message, so the first row is "fila 1".
                if (t_bol_cruce) return "El reporte de la fila " + (i + 1).ToString() + " se cruza con otro del ejecutor";
            }
            return "ok";
        }
    }
}
