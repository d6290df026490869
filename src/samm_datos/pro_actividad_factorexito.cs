/*
 * Binds the link table between activities and success factors to tablaBase. Each constructor
 * passes pro_actividad_factorexito and the user id, and the static query reads that table with the
 * caller's filter, order, columns and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Links a success factor (pro_factorExito) to an activity.
    /// </summary>
    public class pro_actividad_factorexito : tablaBase
    {
        public string a_str_actividad_factorexito;
        public int a_int_id_actividad;
        public int a_int_id_factorexito;
        /// <summary>
        /// New link instances start active.
        /// </summary>
        public bool a_bol_active = true;

        public pro_actividad_factorexito(int p_int_idUsuario) : base("pro_actividad_factorexito", p_int_idUsuario) { }
        public pro_actividad_factorexito(int p_int_id, int p_int_idUsuario) : base("pro_actividad_factorexito", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_actividad_factorexitos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_actividad_factorexito", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
