/*
 * Operations on predecessor relations between two activities, each relation carrying a name and a
 * code.
 */
using System.Data;

namespace renrevan
{
    public interface IActividadPredecesora
    {
        /// <summary>
        /// Origin and destination are activity ids; the edit variant also takes the relation's own
        /// id.
        /// </summary>
        string f_str_crear_actividadPredecesora(
            string p_str_actividad_predecesora, 
            string p_str_actividad_predecesoraCodigo,
            int p_int_idActividadOrigen, 
            int p_int_id_actividadDestino);

        /// <summary>
        /// The query takes a filter string and a field list.
        /// </summary>
        DataTable f_dtt_consultar_actividadPredecesora(string p_str_consulta, string p_str_campos);

        string f_str_editar_actividadPredecesora(
            int p_int_idactividadPredecesora, 
            string p_str_actividad_predecesora, 
            string p_str_actividad_predecesoraCodigo,
            int p_int_idActividadOrigen, 
            int p_int_id_actividadDestino);

        string f_str_activarDesactivar_actividadPredecedora(int p_int_idactividadPredecesora, bool active);
    }
}
