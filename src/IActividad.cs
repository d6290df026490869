/*
 * Contract for activity operations within a stage, plus the members inherited from InterpreteId;
 * writes return a string and queries return a DataTable.
 */
using System.Data;

namespace renrevan
{
    public interface IActividad : InterpreteId
    {
        /// <summary>
        /// Creation takes planned, projected and real start and end dates with a duration as a
        /// double; the edit variant also takes the parent stage id and the activity id.
        /// </summary>
        string f_str_CrearActividad(int p_int_idetapa, string p_str_actividad, string p_str_actividad_codigo, string p_str_descripcionDetallada, System.DateTime p_dat_fechainicioPlaneada, System.DateTime p_dat_fechainicioProyectada, System.DateTime p_dat_fechaInicioReal, double p_dbl_duracion, System.DateTime p_dat_fechaTerminacionPlaneada, System.DateTime p_dat_fechaTerminacionProyectada, System.DateTime p_dat_fechaTerminacionReal);
        DataTable f_dtt_ConsultarActividad(string filtro, string campos, string orden);
        string f_str_EditarActividad(int p_int_id_etapaPadre, int id_actividad, string p_str_actividad, string p_str_actividad_codigo, string p_str_descripcionDetallada, System.DateTime p_dat_fechainicioPlaneada, System.DateTime p_dat_fechainicioProyectada, System.DateTime p_dat_fechaInicioReal, double p_dbl_duracion, System.DateTime p_dat_fechaTerminacionPlaneada, System.DateTime p_dat_fechaTerminacionProyectada, System.DateTime p_dat_fechaTerminacionReal);
        string f_str_ActivarDesactivar(int id, bool p_bol_active);
        DataTable f_dtt_consultar_actividadXfiltro(string filtro);
        /// <summary>
        /// Updates only the planned start and end of one activity in a stage.
        /// </summary>
        string f_str_editaractividadPlaneadas(int p_int_id_etapa, int p_ind_idactividad, System.DateTime p_dat_fecha_inicioPlaneada, System.DateTime p_dat_fecha_finPlaneada);
        string f_str_obtener_fechaInicioSugerida(int id_etapa);
    }
}
