/*
 * Ties a contract to one branch of its client as a row of cnt_contrato_sucursal, with a query
 * helper that reads that table rather than a view.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Branches of the client that a contract serves.
    /// </summary>
    public class cnt_contrato_sucursal : tablaBase
    {
        public int a_int_id_contrato;
        public int a_int_id_sucursal;

        /// <summary>
        /// Only the new-row constructor exists here.
        /// </summary>
        public cnt_contrato_sucursal(int p_int_idUsuario) : base("cnt_contrato_sucursal", p_int_idUsuario) { }

        public static DataTable f_dttcnt_contrato_sucursales(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("cnt_contrato_sucursal", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
