using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Zones of the company, found by zona_codigo.
    /// </summary>
    public class gen_zona : tablaBase
    {
        public string a_str_zona_codigo;

        public gen_zona(int p_int_idUsuario) : base("gen_zona", p_int_idUsuario) { }
        public gen_zona(int p_int_id, int p_int_idUsuario) : base("gen_zona", p_int_id, p_int_idUsuario) { }

        /// <summary>The query of the table; its callers name it in the singular.</summary>
        public static DataTable f_dttgen_zona(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("gen_zona", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
