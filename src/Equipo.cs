using System;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Equipment.
    /// </summary>
    public class Equipo
    {
        /// <summary>
        /// The day of the equipment's last horometer reading (equ_equipo.ultimaLectura_fh). With no
        /// reading recorded, the current horometer counts as read today.
        /// </summary>
        /// <param name="p_int_id_equipo">Id del equipo</param>
        /// <param name="p_str_eid">Empresa del equipo</param>
        public static DateTime f_dat_fechaUltimaLectura(int p_int_id_equipo, string p_str_eid)
        {
            DataTable t_dtt_equipo = new ConsultaBD().f_dtt_datosXtabla("equ_equipo", "id = " + p_int_id_equipo, "ultimaLectura_fh", p_str_eid);
            if (t_dtt_equipo.Rows.Count == 0 || t_dtt_equipo.Rows[0]["ultimaLectura_fh"] == DBNull.Value)
                return DateTime.Today;
            return Convert.ToDateTime(t_dtt_equipo.Rows[0]["ultimaLectura_fh"]).Date;
        }
    }
}
