using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Users of the application: login (usuario) and password hash (clave) for a company, profile,
    /// access (active), last password change, and the client or supplier behind a portal login.
    /// </summary>
    public class seg_usuario : tablaBase
    {
        public string a_str_nombre;
        public string a_str_email;
        public string a_str_usuario;
        public string a_str_clave;
        public int a_int_id_perfil;
        public bool a_bol_active;
        public System.DateTime a_dat_fechaCambioClave_fh;
        public int a_int_id_tercero_cliente;
        public int a_int_id_tercero_proveedor;
        public string a_str_idDispositivo;

        public seg_usuario(int p_int_idUsuario) : base("seg_usuario", p_int_idUsuario) { }
        public seg_usuario(int p_int_id, int p_int_idUsuario) : base("seg_usuario", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttseg_usuarios(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("seg_usuario", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>The users with login p_str_login in every company (columns id, eid).</summary>
        public static DataTable f_dtt_usuariosXLogin(string p_str_login)
        {
            return f_dtt_consultar("seg_usuario", "usuario = @p0", "id", "id, eid", "", p_str_login ?? "");
        }

        /// <summary>
        /// The analysts and consultants of the company a request can be assigned to: its active users
        /// whose profile is technical (seg_perfil.esTecnico), as id, nombre, usuario, by id.
        /// </summary>
        public static DataTable f_dtt_obtenerAnalistasConsultores(int p_int_idUsuarioActual, string p_str_eid)
        {
            return Conexion.f_dtt_consultar("select u.id, u.nombre, u.usuario from seg_usuario u inner join seg_perfil p on p.id = u.id_perfil"
                + " where u.eid = @p0 and u.active = 1 and p.esTecnico = 1 order by u.id", null, p_str_eid ?? "");
        }
    }
}
