/*
 * Operations on links between activities and executors; writes return strings and the query
 * returns a DataTable.
 */
using System.Data;

namespace renrevan
{
    public interface IActividadEjecutores
    {
        string f_str_CrearActividadEjecutor(string p_str_actividad_ejecutor, string p_str_actividad, string p_str_ejecutores);
        DataTable f_dtt_ConsultarActividadEjecutor(string filtro, string campos, string orden);
        string f_str_EditarActividadEjecutor(int id_actividadEjecutor, string p_str_actividad_ejecutor, int p_int_Idactividad, int p_int_Idejecutores);
        /// <summary>
        /// Two ways to create a link: by the activity's name string, or by both ids.
        /// </summary>
        string f_str_crearActividadEjecutorXnbActividad(int p_int_idejecutor, string p_str_actividad);
        string f_str_crearActividadEjecutorXids(int p_int_idEjecutor, int p_int_id_actividad);
        string f_str_activar_desactivar(int p_int_id, int p_int_id_actividad, bool p_bol_active);
    }
}
