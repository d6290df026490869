using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Sessions of users: one row per login, open (active = 1) until it is closed at fechaFin_fh.
    /// </summary>
    public class seg_sesionUsuario : tablaBase
    {
        public int a_int_id_usuario;
        public string a_str_sesion;
        public DateTime a_dat_fechaInicio_fh;
        public DateTime a_dat_fechaFin_fh;
        public bool a_bol_active;

        public seg_sesionUsuario(int p_int_idUsuario) : base("seg_sesionUsuario", p_int_idUsuario) { }
        public seg_sesionUsuario(int p_int_id, int p_int_idUsuario) : base("seg_sesionUsuario", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttseg_sesionUsuarios(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("seg_sesionUsuario", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>The open sessions of every company that began before p_dat_limite (column id).</summary>
        public static DataTable f_dtt_sesionesAbiertasAntesDe(DateTime p_dat_limite)
        {
            return f_dtt_consultar("seg_sesionUsuario", "active = 1 and fechaInicio_fh < @p0", "id", "id", "", p_dat_limite);
        }
    }
}
