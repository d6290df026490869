/*
 * Binds the quality-criteria table to tablaBase. Both constructors pass pro_calidad with the user
 * id, and the second also passes the id of an existing row. f_dttpro_calidades reads the table
 * with the caller's filter, order, columns and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Quality criteria of projects; pro_actividad_calidad links them to activities.
    /// </summary>
    public class pro_calidad : tablaBase
    {
        public string a_str_calidad;
        public string a_str_calidad_codigo;
        public bool a_bol_active = true;

        public pro_calidad(int p_int_idUsuario) : base("pro_calidad", p_int_idUsuario) { }
        public pro_calidad(int p_int_id, int p_int_idUsuario) : base("pro_calidad", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_calidades(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_calidad", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
