using System.Data;
using System.Data.Common;
using System.Linq;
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

        /// <summary>
        /// Deletes the rows of table p_str_tabla that point at row p_int_id of table
        /// p_str_tablaReferida through a column id_&lt;entidad&gt;, id_&lt;entidad&gt;_&lt;rol&gt; or
        /// [id_&lt;entidad&gt;.&lt;rol&gt;], the entity being the referred table's name after its module
        /// prefix (pro_etapa: id_etapa). A table the database lacks has no rows to delete. Returns
        /// the rows deleted.
        /// </summary>
        public static int f_int_eliminarReferencias(string p_str_tabla, string p_str_tablaReferida, int p_int_id)
        {
            string t_str_columna = "id_" + p_str_tablaReferida.Substring(p_str_tablaReferida.IndexOf('_') + 1);
            DataTable t_dtt_columnas;
            try
            {
                t_dtt_columnas = Conexion.f_dtt_esquema("select * from [" + p_str_tabla + "] where 1 = 0");
            }
            catch (DbException)
            {
                return 0;
            }
            return t_dtt_columnas.Rows.Cast<DataRow>().Select(r => r["ColumnName"].ToString())
                .Where(c => c == t_str_columna || c.StartsWith(t_str_columna + "_") || c.StartsWith(t_str_columna + "."))
                .Sum(c => Conexion.f_int_ejecutar("delete from [" + p_str_tabla + "] where [" + c + "] = @p0", null, p_int_id));
        }

        /// <summary>Rows of table p_str_tabla that meet the condition p_str_consulta written by the caller, ordered by p_str_orden.</summary>
        public static DataTable f_dtt_consulta_fecha_general(string p_str_consulta, string p_str_orden, string p_str_tabla)
        {
            return Conexion.f_dtt_consultar("select * from [" + p_str_tabla + "] where " + p_str_consulta + " order by " + p_str_orden, null);
        }
    }
}
