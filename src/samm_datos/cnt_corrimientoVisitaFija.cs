using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Shifts of visits: the date a visit had before it was moved (fechaOriginal_ff).
    /// </summary>
    public class cnt_corrimientoVisitaFija : tablaBase
    {
        public cnt_corrimientoVisitaFija(int p_int_idUsuario) : base("cnt_corrimientoVisitaFija", p_int_idUsuario) { }

        public static DataTable f_dttcnt_corrimientoVisitaFijas(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("cnt_corrimientoVisitaFija", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
