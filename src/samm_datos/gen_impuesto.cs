/*
 * Binds the tax table to tablaBase and forwards its query. The rate in a_dbl_valor is a percent,
 * so 19 means 19 percent and not 0.19.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Taxes, with their rate in percent (valor).
    /// </summary>
    public class gen_impuesto : tablaBase
    {
        public double a_dbl_valor;

        public gen_impuesto(int p_int_idUsuario) : base("gen_impuesto", p_int_idUsuario) { }
        public gen_impuesto(int p_int_id, int p_int_idUsuario) : base("gen_impuesto", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttgen_impuestos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("gen_impuesto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
