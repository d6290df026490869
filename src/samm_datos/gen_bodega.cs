/*
 * Gives the warehouses table the two tablaBase constructors and a query. This class declares no
 * fields of its own, so a lookup by bodega_codigo goes into the filter passed to f_dttgen_bodegas.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Warehouses, found by their code (bodega_codigo).
    /// </summary>
    public class gen_bodega : tablaBase
    {
        public gen_bodega(int p_int_idUsuario) : base("gen_bodega", p_int_idUsuario) { }
        public gen_bodega(int p_int_id, int p_int_idUsuario) : base("gen_bodega", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttgen_bodegas(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("gen_bodega", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
