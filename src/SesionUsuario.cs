using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Web sessions of the users of a company (seg_sesionUsuario), the rows that Usuario's login
    /// opens and its s_cerrarsesionBD / s_cerrasesiones / s_cerrarSesionesHuerfanas close. As there,
    /// a session is valid while it is open (active); one that has run past the session time is
    /// closed by Usuario.s_cerrasesiones, which counts its minutes.
    /// </summary>
    public class SesionUsuario : ISesionUsuario
    {
        private string m_str_eid;

        public SesionUsuario(string eid)
        {
            m_str_eid = eid;
        }

        /// <summary>True when idSesion is an open session of user idUsuario in the company.</summary>
        public bool validarSesionUsuario(int idSesion, int idUsuario)
        {
            return seg_sesionUsuario.f_dtt_sesionesAbiertasXusuario(idUsuario, m_str_eid).Rows.Cast<DataRow>().Any(r => Convert.ToInt32(r["id"]) == idSesion);
        }

        /// <summary>The number of session rows of the company, open and closed.</summary>
        public int f_int_obtenerCantidadRegistros()
        {
            return Convert.ToInt32(seg_sesionUsuario.f_dttseg_sesionUsuarios("", "", "count(*)", m_str_eid).Rows[0][0]);
        }

        /// <summary>
        /// Deletes the company's expired sessions, those already closed; open ones stay, for
        /// Usuario.s_cerrasesiones to close and count.
        /// </summary>
        public void s_depurarSesiones()
        {
            seg_sesionUsuario.f_int_eliminarCerradas(m_str_eid);
        }

        /// <summary>The web session (column sesion) of the user's newest open session in the company; "" when none.</summary>
        public string f_str_obtenerSesionActual(int p_int_idUsuario)
        {
            DataTable t_dtt = seg_sesionUsuario.f_dtt_sesionesAbiertasXusuario(p_int_idUsuario, m_str_eid);
            return t_dtt.Rows.Count > 0 ? t_dtt.Rows[0]["sesion"].ToString() : "";
        }
    }
}
