/*
 * Binds the currencies table to tablaBase and forwards its query to f_dtt_consultar with the
 * caller's filter, order, columns and eid unchanged.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Currencies of the company, with their exchange rate.
    /// </summary>
    public class gen_moneda : tablaBase
    {
        public double a_dbl_cambio;

        public gen_moneda(int p_int_idUsuario) : base("gen_moneda", p_int_idUsuario) { }
        public gen_moneda(int p_int_id, int p_int_idUsuario) : base("gen_moneda", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttgen_monedas(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("gen_moneda", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
