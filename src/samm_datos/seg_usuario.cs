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
    }
}
