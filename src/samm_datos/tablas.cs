using System.Data;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Raw access to the database for the texts that callers build themselves.
    /// </summary>
    public static class tablas
    {
        /// <summary>Runs a select written by the caller and returns its rows.</summary>
        public static DataTable f_dtt_ejecutarcomando(string p_str_sql)
        {
            return Conexion.f_dtt_consultar(p_str_sql, null);
        }

        /// <summary>
        /// Inserts one row: strColumnas is the column list and strValores the value list, both as
        /// the caller wrote them. Returns "" or the error text.
        /// </summary>
        public static string f_str_insertar(string p_str_tabla, string strColumnas, string strValores)
        {
            try
            {
                Conexion.f_int_ejecutar("insert into [" + p_str_tabla + "] (" + strColumnas + ") values (" + strValores + ")", null);
                return "";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>The table list (columns tabla, esmultiempresa) that says which tables are per company.</summary>
        public static DataTable f_dtt_tablas(TriState p_tst_multiempresa)
        {
            return Conexion.f_dtt_consultar("select tabla, esmultiempresa from gen_tabla"
                + (p_tst_multiempresa == TriState.UseDefault ? "" : " where esmultiempresa = @p0"), null, p_tst_multiempresa == TriState.True);
        }
    }
}
