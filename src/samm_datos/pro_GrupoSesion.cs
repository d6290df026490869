/*
 * Binds the session-group table to tablaBase: each constructor passes the fixed name
 * pro_GrupoSesion and the acting user's id, and f_dttpro_GrupoSesiones passes its filter, order,
 * columns and eid unchanged to the inherited query.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Groups of work sessions: a name and a code.
    /// </summary>
    public class pro_GrupoSesion : tablaBase
    {
        public string a_str_GrupoSesion;
        public string a_str_GrupoSesion_codigo;

        public pro_GrupoSesion(int p_int_idUsuario) : base("pro_GrupoSesion", p_int_idUsuario) { }
        public pro_GrupoSesion(int p_int_id, int p_int_idUsuario) : base("pro_GrupoSesion", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_GrupoSesiones(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_GrupoSesion", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
