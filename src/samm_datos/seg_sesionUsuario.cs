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

        /// <summary>The open sessions of a user in the company, newest first (columns id, sesion).</summary>
        public static DataTable f_dtt_sesionesAbiertasXusuario(int p_int_idUsuario, string p_str_eid)
        {
            return f_dtt_consultar("seg_sesionUsuario", "active = 1 and id_usuario = @p0", "id desc", "id, sesion", p_str_eid, p_int_idUsuario);
        }

        /// <summary>Deletes the closed sessions of the company (of every company when eid is empty); returns how many.</summary>
        public static int f_int_eliminarCerradas(string p_str_eid)
        {
            if (string.IsNullOrEmpty(p_str_eid)) return Conexion.f_int_ejecutar("delete from seg_sesionUsuario where active = 0", null);
            return Conexion.f_int_ejecutar("delete from seg_sesionUsuario where active = 0 and eid = @p0", null, p_str_eid);
        }
    }
}
