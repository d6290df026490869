using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The history of an equipment: each entry has its type, date and horometer reading.
    /// </summary>
    public class equ_trazabilidad : tablaBase
    {
        public equ_trazabilidad(int p_int_idUsuario) : base("equ_trazabilidad", p_int_idUsuario) { }

        public static DataTable f_dttequ_trazabilidades(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("equ_trazabilidad", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
