/*
 * Binds the project-role table to tablaBase. Each constructor passes pro_rol and the user id, and
 * the second also passes a row id. f_dttpro_roles reads the table with the caller's filter, order,
 * columns and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Roles of projects; pro_rol_contacto gives them to contacts.
    /// </summary>
    public class pro_rol : tablaBase
    {
        public string a_str_rol;
        public bool a_bol_active = true;

        public pro_rol(int p_int_idUsuario) : base("pro_rol", p_int_idUsuario) { }
        public pro_rol(int p_int_id, int p_int_idUsuario) : base("pro_rol", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_roles(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_rol", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
