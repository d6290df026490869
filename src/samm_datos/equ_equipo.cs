using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Equipment, found by its serial (equipo_serial).
    /// </summary>
    public class equ_equipo : tablaBase
    {
        public equ_equipo(int p_int_idUsuario) : base("equ_equipo", p_int_idUsuario) { }
        public equ_equipo(int p_int_id, int p_int_idUsuario) : base("equ_equipo", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttequ_equipos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("equ_equipo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
