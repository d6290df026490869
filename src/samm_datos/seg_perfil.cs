using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Profiles of users (enu_perfil: 1 is the super administrator) and the roles they give.
    /// </summary>
    public class seg_perfil : tablaBase
    {
        public bool a_bol_esTecnico;
        public bool a_bol_esCoordinador;
        public bool a_bol_esComercial;

        public seg_perfil(int p_int_idUsuario) : base("seg_perfil", p_int_idUsuario) { }
        public seg_perfil(int p_int_id, int p_int_idUsuario) : base("seg_perfil", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttseg_perfiles(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("seg_perfil", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
