using System;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The visit plan of a contract: from which date, every how many weeks or months (frecuencia,
    /// cadaN), on which day and strategy, how a holiday is moved (diaHabil), whether visits follow
    /// the work of the equipment (porTrabajo) and how many days they may move to meet a periodic
    /// visit (aproximarA).
    /// </summary>
    public class cnt_contratoDetalleVisita : tablaBase
    {
        public int a_int_id_contrato;
        public DateTime a_dat_fecha_ff;
        public int a_int_frecuencia;
        public double a_dbl_cadaN;
        public int a_int_dia;
        public int a_int_diaHabil;
        public int a_int_estrategia;
        public bool a_bol_porTrabajo;
        public int a_int_aproximarA;

        public cnt_contratoDetalleVisita(int p_int_id, int p_int_idUsuario) : base("cnt_contratoDetalleVisita", p_int_id, p_int_idUsuario) { }
    }
}
