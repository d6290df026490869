/*
 * Manages project stages. Each stage has planned, projected and real start and end dates, an
 * order, a completion value, a budget percentage and value, and a project id. Stages are created
 * and edited with the full set of fields. Separate calls, each by stage id, set the budget, start
 * the stage and finish it, and another deactivates it.
 */
using System;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Extends InterpreteId, so implementers also translate between numeric ids and text
    /// identifiers.
    /// </summary>
    public interface IProyectoEtapa : InterpreteId
    {
        string f_str_crearEtapa(string p_str_etapa, string p_str_etapa_codigo, string p_str_descripcion, DateTime p_dat_fechaInicioPlaneada, DateTime p_dat_fechaInicioProyectada, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinPlaneada, DateTime p_dat_fechaFinProyectada, DateTime p_dat_fechaFinReal, int p_int_orden, int p_int_completado, double p_dbl_porcentajePresupuesto, double p_dbl_valorPresupuesto, int p_int_id_proyecto);

        DataTable f_dtt_consultarEtapa(string p_str_consulta, string campos);

        string f_str_editarEtapa(int id, string p_str_etapa, string p_str_etapa_codigo, string p_str_descripcion, DateTime p_dat_fechaInicioPlaneada, DateTime p_dat_fechaInicioProyectada, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinPlaneada, DateTime p_dat_fechaFinProyectada, DateTime p_dat_fechaFinReal, int p_int_orden, int p_int_completado, double p_dbl_porcentajePresupuesto, double p_dbl_valorPresupuesto, int p_int_id_proyecto);

        string f_str_agregarPresupuesto(int id, double p_dbl_porcentajePresupuesto, double p_dbl_valorPresupuesto);
        /// <summary>
        /// Starting a stage records the real start date together with a projected end date.
        /// </summary>
        string f_str_iniciarEtapa(int id, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinProyectada);
        string f_str_terminarEtapa(int id, DateTime p_dat_fechaFinReal, int p_int_completado);

        string f_str_determinarEtapa(string p_str_descripcion, DateTime p_dat_fechaInicioPlaneada, DateTime p_dat_fechaInicioProyectada, DateTime p_dat_fechaInicioReal, DateTime p_dat_fechaFinPlaneada, DateTime p_dat_fechaFinProyectada, DateTime p_dat_fechaFinReal);
        string f_str_Desactivar(int p_int_id);
        string f_str_obtener_fecha_sugerida(int p_int_idproyecto);

    }
}
