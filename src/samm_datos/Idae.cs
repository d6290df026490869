using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Date literals for SQL texts and scripts split on GO.
    /// </summary>
    public static class Idae
    {
        /// <summary>A date as the SQL literal 'yyyy-MM-dd'.</summary>
        public static string f_str_fechaBD(DateTime p_dat_fecha_ff)
        {
            return "'" + p_dat_fecha_ff.ToString("yyyy-MM-dd") + "'";
        }

        /// <summary>A date and time as the SQL literal 'yyyy-MM-dd HH:mm:ss'.</summary>
        public static string f_str_fechaBD_hora(DateTime p_dat_fecha_fh)
        {
            return "'" + p_dat_fecha_fh.ToString("yyyy-MM-dd HH:mm:ss") + "'";
        }

        /// <summary>
        /// Runs a script whose batches are separated by lines holding only GO. Returns "" or the
        /// errors of the batches that failed, one a line.
        /// </summary>
        public static string f_str_ejecutarComandoSQLConGO(string p_str_scriptSQL)
        {
            string t_str_errores = "";
            foreach (string t_str_lote in Regex.Split(p_str_scriptSQL ?? "", @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(l => l.Trim() != ""))
            {
                try
                {
                    Conexion.f_int_ejecutar(t_str_lote, null);
                }
                catch (Exception ex)
                {
                    t_str_errores += ex.Message + Environment.NewLine;
                }
            }
            return t_str_errores;
        }
    }
}
