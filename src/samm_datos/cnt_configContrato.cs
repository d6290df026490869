using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// A maintenance plan of one tempario for one contracted equipment, loaded from a plan list:
    /// supplier, start date, weekly or monthly (frecuencia) every cadaN, day, strategy and how a
    /// holiday is moved (diaHabil).
    /// </summary>
    public class cnt_configContrato : tablaBase
    {
        public int a_int_id_contratoEquipo;
        public int a_int_id_catalogo_tempario;
        public int a_int_id_tercero_proveedor;
        public int a_int_frecuencia;
        public double a_dbl_cadaN;
        public DateTime a_dat_fecha_ff;
        public int a_int_dia;
        public int a_int_diaHabil;
        public int a_int_estrategia;
        public bool a_bol_porTrabajo;

        public cnt_configContrato(int p_int_idUsuario) : base("cnt_configContrato", p_int_idUsuario) { }

        public static DataTable f_dttcnt_configContratos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("cnt_configContrato", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// Inactivates a plan that a new one replaces from p_dat_fecha: the plan goes inactive and
        /// its visits from that date on that hold no work order are deleted. One row, one column:
        /// "" or the error text.
        /// </summary>
        public static DataTable f_str_inactivarConfigContrato(int p_int_id, DateTime p_dat_fecha)
        {
            DataTable t_dtt = new DataTable("resultado");
            t_dtt.Columns.Add("resultado", typeof(string));
            try
            {
                Conexion.f_int_ejecutar("update cnt_configContrato set active = 0 where id = @p0", null, p_int_id);
                Conexion.f_int_ejecutar("delete from cnt_visitaFija where id_configContrato = @p0 and fecha_ff >= @p1 and isnull([id_documento.ot], 0) = 0", null, p_int_id, p_dat_fecha.Date);
                t_dtt.Rows.Add("");
            }
            catch (Exception ex)
            {
                t_dtt.Rows.Add(ex.Message);
            }
            return t_dtt;
        }
    }
}
