/*
 * Binds the link table between activities and milestones to tablaBase. Each constructor passes
 * pro_actividad_hito and the user id, and f_dttpro_actividad_hitos reads that table with the
 * caller's filter, order, columns and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Links a milestone (pro_hito) to an activity.
    /// </summary>
    public class pro_actividad_hito : tablaBase
    {
        public string a_str_actividad_hito;
        public int a_int_id_actividad;
        public int a_int_id_hito;
        /// <summary>
        /// New link instances start active.
        /// </summary>
        public bool a_bol_active = true;

        public pro_actividad_hito(int p_int_idUsuario) : base("pro_actividad_hito", p_int_idUsuario) { }
        public pro_actividad_hito(int p_int_id, int p_int_idUsuario) : base("pro_actividad_hito", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_actividad_hitos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_actividad_hito", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
