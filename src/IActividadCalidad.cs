/*
 * Create, edit, filtered query and activate/deactivate operations for links between an activity
 * and a quality record, addressed by ids.
 */
using System.Data;

namespace renrevan
{
    public interface IActividadCalidad
    {
        string f_str_crear_actividad_calidad(string p_str_actividad_calidad, int p_int_id_actividad, int p_int_id_calidad);

        string f_str_editar_actividad_calidad(int p_int_id_actividad_calidad, string p_str_actividad_calidad, int p_int_id_actividad, int p_int_id_calidad);

        DataTable f_dtt_consultar_actividad_calidad(string p_str_filtro, string p_str_campos);

        string f_str_activar_desactivar_actividad_calidad(int p_int_id, bool active);
    }
}
