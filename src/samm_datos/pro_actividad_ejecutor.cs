/*
 * Binds the table that assigns executors to activities to tablaBase. The constructors pass
 * pro_actividad_ejecutor and the user id, and f_dttpro_actividad_ejecutores queries it with the
 * caller's filter, order, columns and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Assigns an executor (pro_ejecutores) to an activity.
    /// </summary>
    public class pro_actividad_ejecutor : tablaBase
    {
        public string a_str_actividad_ejecutor;
        public int a_int_id_actividad;
        /// <summary>
        /// Holds a pro_ejecutores id, the same key that pro_SesionActividad and
        /// pro_reporteActividad store for each executor.
        /// </summary>
        public int a_int_id_ejecutores;
        public bool a_bol_active = true;

        public pro_actividad_ejecutor(int p_int_idUsuario) : base("pro_actividad_ejecutor", p_int_idUsuario) { }
        public pro_actividad_ejecutor(int p_int_id, int p_int_idUsuario) : base("pro_actividad_ejecutor", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_actividad_ejecutores(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_actividad_ejecutor", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
