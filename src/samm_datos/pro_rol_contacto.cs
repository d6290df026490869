/*
 * Binds the role–contact link table to tablaBase. Both constructors pass pro_rol_contacto and the
 * user id, and the static query reads it with the caller's filter, order, columns and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// A project role (pro_rol) given to a contact (ter_contacto).
    /// </summary>
    public class pro_rol_contacto : tablaBase
    {
        /// <summary>
        /// Key of a pro_rol row.
        /// </summary>
        public int a_int_id_rol;
        public int a_int_id_contacto;
        /// <summary>
        /// New assignments start active.
        /// </summary>
        public bool a_bol_active = true;

        public pro_rol_contacto(int p_int_idUsuario) : base("pro_rol_contacto", p_int_idUsuario) { }
        public pro_rol_contacto(int p_int_id, int p_int_idUsuario) : base("pro_rol_contacto", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_rol_contactos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_rol_contacto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
