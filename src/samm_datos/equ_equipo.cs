using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Equipment, found by its serial (equipo_serial): model, branch, state, current horometer and
    /// the time of its last reading. Its view adds whether its state is an active one (equ_estadoEquipo_activo).
    /// </summary>
    public class equ_equipo : tablaBase
    {
        public int a_int_id_catalogo_equipo;
        public double a_dbl_horometroActual;

        public equ_equipo(int p_int_idUsuario) : base("equ_equipo", p_int_idUsuario) { }
        public equ_equipo(int p_int_id, int p_int_idUsuario) : base("equ_equipo", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttequ_equipos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("equ_equipo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// The temparios applied to an equipment: those of its contract visits that hold a work
        /// order, oldest first, with the date, the horometer and the tempario's period in hours.
        /// </summary>
        public static DataTable f_dtt_datosAplicacionTempario(int p_int_idEquipo)
        {
            return Conexion.f_dtt_consultar("select v.[id_catalogo.tempario], v.fecha_ff, v.horometro, t.periodoHoras from cnt_visitaFija v"
                + " inner join cnt_contratoEquipo ce on ce.id = v.id_contratoEquipo inner join [cat_catalogo.tempario] t on t.id = v.[id_catalogo.tempario]"
                + " where ce.id_equipo = @p0 and v.active = 1 and v.[id_documento.ot] > 0 order by v.fecha_ff, v.id", null, p_int_idEquipo);
        }
    }
}
