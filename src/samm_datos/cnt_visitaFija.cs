using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Projected visits of a contracted equipment: date, tempario, expected horometer, whether it
    /// follows the work of the equipment (esPorTrabajo), the plan it comes from (visit plan or
    /// plan list) and its work order once one is assigned. Its view adds the equipment
    /// (equ_equipo_id), the contract, whether the visit plan is by work, and the tempario's period
    /// and estimated duration.
    /// </summary>
    public class cnt_visitaFija : tablaBase
    {
        public int a_int_id_contratoEquipo;
        public int a_int_id_contratoDetalleVisita;
        public int a_int_id_configContrato;
        public int a_int_id_catalogo_tempario;
        public DateTime a_dat_fecha_ff;
        public double a_dbl_horometro;
        public bool a_bol_esPorTrabajo;

        public cnt_visitaFija(int p_int_idUsuario) : base("cnt_visitaFija", p_int_idUsuario) { }
        public cnt_visitaFija(int p_int_id, int p_int_idUsuario) : base("cnt_visitaFija", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_cnt_visitafija: the row's columns plus the denormalised ones.</summary>
        public static DataTable f_dttcnt_visitaFijas(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_cnt_visitafija", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// The active visits of a contract, with their tempario's period in days and, as totalDia,
        /// the hours of all the contract's visits booked on the same day.
        /// </summary>
        public static DataTable f_dtt_visitasProgramadas(int p_int_id_contrato)
        {
            return Conexion.f_dtt_consultar("select a.id, a.id_contratoEquipo, a.[id_catalogo.tempario], a.fecha_ff, a.[cat_catalogo.tempario_periododias], "
                + "(select sum(b.[cat_catalogo.tempario_duracionEstimada]) from view_cnt_visitafija b where b.cnt_contratoEquipo_id_contrato = a.cnt_contratoEquipo_id_contrato and b.fecha_ff = a.fecha_ff and b.active = 1) as totalDia "
                + "from view_cnt_visitafija a where a.cnt_contratoEquipo_id_contrato = @p0 and a.active = 1", null, p_int_id_contrato);
        }

        /// <summary>
        /// Deletes the visits of a contracted equipment that its visit plan generated and that hold
        /// no work order, so the plan can project them again: those dated from
        /// p_dat_fechaEliminacion on, and the ones by work whose horometer is above the reading
        /// p_dbl_horometro (or equal to it, when p_bol_incluirUltimoHorometro). The company applies
        /// when the table is per company. Returns "" or the error text.
        /// </summary>
        public static string f_str_eliminarVisitas(int p_int_id_contratoEquipo, double p_dbl_horometro, DateTime p_dat_fechaEliminacion, bool p_bol_incluirUltimoHorometro, string p_str_eid)
        {
            try
            {
                Conexion.f_int_ejecutar("delete from cnt_visitaFija where id_contratoEquipo = @p0 and id_contratoDetalleVisita > 0 and isnull([id_documento.ot], 0) = 0"
                    + " and (fecha_ff >= @p1 or (esPorTrabajo = 1 and (horometro > @p2 or (@p3 = 1 and horometro = @p2))))"
                    + (renrevan.Aplicacion.f_bol_tablaMultiempresa("cnt_visitaFija") ? " and eid = @p4" : ""), null,
                    p_int_id_contratoEquipo, p_dat_fechaEliminacion.Date, p_dbl_horometro, p_bol_incluirUltimoHorometro ? 1 : 0, p_str_eid);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
