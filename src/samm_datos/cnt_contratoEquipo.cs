using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Equipment under a contract since a date, with its average hours a day and the visit plan
    /// that brought it in. Its view adds the contract number and the equipment's serial,
    /// horometer, branch, model and whether the model has a horometer (manejahorometro).
    /// </summary>
    public class cnt_contratoEquipo : tablaBase
    {
        public int a_int_id_contrato;
        public int a_int_id_equipo;
        public DateTime a_dat_fecha_ff;
        public double a_dbl_promedio;
        public int a_int_id_contratoDetalleVisita;

        public cnt_contratoEquipo(int p_int_idUsuario) : base("cnt_contratoEquipo", p_int_idUsuario) { }
        public cnt_contratoEquipo(int p_int_id, int p_int_idUsuario) : base("cnt_contratoEquipo", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_cnt_contratoEquipo: the row's columns plus the denormalised ones.</summary>
        public static DataTable f_dttcnt_contratoEquipos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_cnt_contratoEquipo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
