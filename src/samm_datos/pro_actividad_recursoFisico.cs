/*
 * Binds the table of physical resources used by activities to tablaBase. The constructors pass its
 * name and the user id, and the static query reads it with the caller's filter, order, columns and
 * eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// A physical resource (pro_recursoFisico) used by an activity: how many and for how long.
    /// </summary>
    public class pro_actividad_recursoFisico : tablaBase
    {
        public string a_str_actividad_recursoFisico;
        /// <summary>
        /// Duration is held as text here, while cantidad is a whole count.
        /// </summary>
        public string a_str_duracion;
        public int a_int_cantidad;
        public int a_int_id_recursoFisico;
        public int a_int_id_actividad;
        public bool a_bol_active = true;

        public pro_actividad_recursoFisico(int p_int_idUsuario) : base("pro_actividad_recursoFisico", p_int_idUsuario) { }
        public pro_actividad_recursoFisico(int p_int_id, int p_int_idUsuario) : base("pro_actividad_recursoFisico", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_actividad_recursoFisicos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_actividad_recursoFisico", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
