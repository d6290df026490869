/*
 * Gives access to the holiday table: new rows and a query through the shared tablaBase reader.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Holidays: days on which no visit is placed.
    /// </summary>
    public class gen_diaFestivo : tablaBase
    {
        /// <summary>
        /// No constructor here loads an existing row by id.
        /// </summary>
        public gen_diaFestivo(int p_int_idUsuario) : base("gen_diaFestivo", p_int_idUsuario) { }

        public static DataTable f_dttgen_diaFestivos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("gen_diaFestivo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
