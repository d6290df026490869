using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Users of the application.
    /// </summary>
    public class seg_usuario : tablaBase
    {
        public string a_str_nombre;
        public string a_str_email;
        public string a_str_usuario;

        public seg_usuario(int p_int_idUsuario) : base("seg_usuario", p_int_idUsuario) { }
        public seg_usuario(int p_int_id, int p_int_idUsuario) : base("seg_usuario", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttseg_usuarios(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("seg_usuario", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
