using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Menu entries; each is shown to the profiles that hold its permission.
    /// </summary>
    public class seg_menu : tablaBase
    {
        public seg_menu(int p_int_idUsuario) : base("seg_menu", p_int_idUsuario) { }
        public seg_menu(int p_int_id, int p_int_idUsuario) : base("seg_menu", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttseg_menus(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("seg_menu", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// The active menus of application p_str_aplicacion whose permission profile p_int_idPerfil
        /// holds (all of the application when p_bol_todos), by orden.
        /// </summary>
        public static DataTable f_dtt_menusXPerfil(string p_str_aplicacion, int p_int_idPerfil, bool p_bol_todos)
        {
            return f_dtt_consultar("seg_menu", "active = 1 and id_permiso in (select id from seg_permiso where active = 1 and aplicacion = @p0"
                + (p_bol_todos ? "" : " and id in (select id_permiso from seg_perfil_permiso where active = 1 and id_perfil = @p1)") + ")",
                "orden", "id, menu, url, orden", "", p_str_aplicacion, p_int_idPerfil);
        }
    }
}
