/*
 * Create, edit, activate/deactivate and query operations for links between an activity and a
 * success factor; each write returns a string and the query returns a DataTable.
 */
using System.Data;

namespace renrevan
{
    public interface IActividadFactorExito
    {
        string f_str_crear_actividad_factorexito(string p_str_actividad_factor_exito, int p_int_id_actividad, int p_int_idfactorexito);

        string f_dtr_editar_actividad_factor_exito(int p_int_id, string p_str_actividad_factor_exito, int p_int_id_actividad, int p_int_idfactorexito);

        string f_str_activar_desactivar_actividad_factorexito(int p_int_id, bool active);

        DataTable f_dtt_consultar_actividad_factorexito(string p_str_consulta, string p_str_campos);
    }
}
