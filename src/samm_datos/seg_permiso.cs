using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Permissions, each of one application (enu_aplicacion by name); seg_perfil_permiso gives them
    /// to profiles.
    /// </summary>
    public class seg_permiso : tablaBase
    {
        public seg_permiso(int p_int_idUsuario) : base("seg_permiso", p_int_idUsuario) { }
        public seg_permiso(int p_int_id, int p_int_idUsuario) : base("seg_permiso", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttseg_permisos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("seg_permiso", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// The active permissions of application p_str_aplicacion that profile p_int_idPerfil holds
        /// (every one of the application when p_bol_todos), by permiso_codigo.
        /// </summary>
        public static DataTable f_dtt_permisosXPerfil(string p_str_aplicacion, int p_int_idPerfil, bool p_bol_todos)
        {
            return f_dtt_consultar("seg_permiso", "active = 1 and aplicacion = @p0" + (p_bol_todos ? "" : " and id in (select id_permiso from seg_perfil_permiso where active = 1 and id_perfil = @p1)"),
                "permiso_codigo", "id, permiso, permiso_codigo", "", p_str_aplicacion, p_int_idPerfil);
        }
    }
}
