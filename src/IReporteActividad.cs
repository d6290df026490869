/*
 * Records reports of work on project activities. Each report ties an activity, session, executor
 * and branch to a start time, a duration, text and a progress percentage.
 */
using System;
using System.Data;

namespace renrevan
{
    public interface IReporteActividad
    {
        string f_str_crear_reporteActividad(int p_int_id_actividad, int p_int_id_sesionActividad, int p_int_id_ejecutores, int p_int_id_sucursal, DateTime p_dat_fechaInicio, double p_dbl_duracion, string p_str_texto, double p_dbl_porcentajeAvance);
        DataTable t_dtt_consultarReporteActividad(string p_str_filtro, string p_str_campos);
        string f_str_editar_ReporteActividad(int id, int p_int_id_actividad, int p_int_id_sesionActividad, int p_int_id_ejecutores, int p_int_id_sucursal, DateTime p_dat_fechaInicio, double p_dbl_duracion, string p_str_texto, double p_dbl_porcentajeAvance);
        string f_str_activarDesactivar_ReporteActividad(int id, bool p_bol_active);
        /// <summary>
        /// Checks an executor, start date and duration, and returns a bool.
        /// </summary>
        bool f_str_validarReporteActividad(int p_int_id_ejecutor, DateTime p_dat_fecInicio, double p_dbl_duracion);
        /// <summary>
        /// Returns the report costs for a project id as a double.
        /// </summary>
        double f_dbl_obtenerCostosReportes(int p_int_id_proyecto);
        /// <summary>
        /// Bulk creation and its validation each take a DataTable of reports covering several
        /// sessions.
        /// </summary>
        string f_crear_reporteXmultiple_sesiones(DataTable p_dtt_reportes_sesiones);
        string f_str_validar_reporteXmultiple_sesiones(DataTable p_dtt_reportes_sesiones);
    }
}
