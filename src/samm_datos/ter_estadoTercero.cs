/*
 * Maps table ter_estadoTercero, one state name per row, to a_str_estadoTercero through tablaBase,
 * with a query that passes straight to f_dtt_consultar.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// States of third parties and their branches, found by name (estadoTercero).
    /// </summary>
    public class ter_estadoTercero : tablaBase
    {
        /// <summary>
        /// Goes to column estadoTercero, the text after the a_str_ prefix.
        /// </summary>
        public string a_str_estadoTercero;

        public ter_estadoTercero(int p_int_idUsuario) : base("ter_estadoTercero", p_int_idUsuario) { }
        public ter_estadoTercero(int p_int_id, int p_int_idUsuario) : base("ter_estadoTercero", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttter_estadoTerceros(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            // With empty campos every column is selected, and with empty orden no order by is
            // added.
            return f_dtt_consultar("ter_estadoTercero", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
