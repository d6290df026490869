/*
 * Opens connections to the samm2008 database and runs parameterised SQL on them. Every entry point
 * goes through fp_obj_ejecutar. It uses the caller's transaction connection or opens one with
 * fp_con_abrir, binds the values as @p0, @p1 and so on, and runs a callback. It then disposes only
 * the connection it opened. f_dtt_consultar copies reader rows into a DataTable, f_dtt_esquema
 * returns column metadata, and the last two wrap ExecuteNonQuery and ExecuteScalar.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Connections to the database of connection string samm2008, through the provider that its
    /// providerName names (System.Data.SqlClient in production). Values always go as parameters
    /// @p0, @p1, ... in the order given.
    /// </summary>
    internal static class Conexion
    {
        private static DbConnection fp_con_abrir()
        {
            ConnectionStringSettings t_obj_cadena = ConfigurationManager.ConnectionStrings["samm2008"];
            // An empty providerName falls back to System.Data.SqlClient.
            DbProviderFactory t_obj_fabrica = DbProviderFactories.GetFactory(string.IsNullOrEmpty(t_obj_cadena.ProviderName) ? "System.Data.SqlClient" : t_obj_cadena.ProviderName);
            DbConnection t_con = t_obj_fabrica.CreateConnection();
            t_con.ConnectionString = t_obj_cadena.ConnectionString;
            t_con.Open();
            return t_con;
        }

        /// <summary>
        /// Runs p_fnc_accion on a command for p_str_sql, on the transaction's connection when one is
        /// given, else on a connection of its own that is closed afterwards.
        /// </summary>
        private static T fp_obj_ejecutar<T>(string p_str_sql, DbTransaction p_trn, object[] p_objV_valores, Func<DbCommand, T> p_fnc_accion)
        {
            // When a transaction is given, its connection is reused so the command joins it, and
            // the caller keeps ownership of that connection.
            DbConnection t_con = p_trn != null ? p_trn.Connection : fp_con_abrir();
            try
            {
                using (DbCommand t_cmd = t_con.CreateCommand())
                {
                    t_cmd.CommandText = p_str_sql;
                    t_cmd.Transaction = p_trn;
                    // Values bind by position, so the third value becomes @p2 and SQL texts must
                    // number their placeholders in the same order.
                    for (int i = 0; i < p_objV_valores.Length; i++)
                    {
                        DbParameter t_prm = t_cmd.CreateParameter();
                        t_prm.ParameterName = "@p" + i;
                        t_prm.Value = p_objV_valores[i] ?? DBNull.Value;
                        t_cmd.Parameters.Add(t_prm);
                    }
                    // The callback runs while the command and connection are still open, so it
                    // must finish reading before it returns.
                    return p_fnc_accion(t_cmd);
                }
            }
            finally
            {
                // Only a connection opened here is disposed; a transaction's connection stays open
                // for later commands.
                if (p_trn == null) t_con.Dispose();
            }
        }

        internal static DataTable f_dtt_consultar(string p_str_sql, DbTransaction p_trn, params object[] p_objV_valores)
        {
            return fp_obj_ejecutar(p_str_sql, p_trn, p_objV_valores, t_cmd =>
            {
                DataTable t_dtt = new DataTable("tabla");
                using (DbDataReader t_rdr = t_cmd.ExecuteReader())
                {
                    for (int i = 0; i < t_rdr.FieldCount; i++)
                    {
                        string t_str_nombre = t_rdr.GetName(i);
                        // Repeated column names get a numeric suffix. Three columns named id
                        // become id, id1 and id2: the third tries id1, finds it taken, then takes
                        // id2.
                        for (int n = 1; t_dtt.Columns.Contains(t_str_nombre); n++) t_str_nombre = t_rdr.GetName(i) + n;
                        t_dtt.Columns.Add(t_str_nombre, t_rdr.GetFieldType(i) ?? typeof(object));
                    }
                    object[] t_objV_fila = new object[t_rdr.FieldCount];
                    while (t_rdr.Read())
                    {
                        for (int i = 0; i < t_rdr.FieldCount; i++)
                        {
                            object t_obj_valor = t_rdr.IsDBNull(i) ? DBNull.Value : t_rdr.GetValue(i);
                            Type t_typ_columna = t_dtt.Columns[i].DataType;
                            // A non-null value whose type differs from the column's declared type
                            // is converted to it; object columns take any value.
                            if (t_obj_valor != DBNull.Value && t_obj_valor.GetType() != t_typ_columna && t_typ_columna != typeof(object))
                                t_obj_valor = Convert.ChangeType(t_obj_valor, t_typ_columna);
                            t_objV_fila[i] = t_obj_valor;
                        }
                        // Rows.Add copies the array's values into a new row, so the same buffer is
                        // reused for every row.
                        t_dtt.Rows.Add(t_objV_fila);
                    }
                }
                return t_dtt;
            });
        }

        /// <summary>The schema table (ColumnName, AllowDBNull, ...) of a query's result.</summary>
        internal static DataTable f_dtt_esquema(string p_str_sql)
        {
            return fp_obj_ejecutar(p_str_sql, null, new object[0], t_cmd =>
            {
                // SchemaOnly reads no rows, and KeyInfo adds key information to the metadata; no
                // transaction is taken, so this always runs on its own connection.
                using (DbDataReader t_rdr = t_cmd.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly))
                    return t_rdr.GetSchemaTable();
            });
        }

        internal static int f_int_ejecutar(string p_str_sql, DbTransaction p_trn, params object[] p_objV_valores)
        {
            return fp_obj_ejecutar(p_str_sql, p_trn, p_objV_valores, t_cmd => t_cmd.ExecuteNonQuery());
        }

        internal static object f_obj_escalar(string p_str_sql, DbTransaction p_trn, params object[] p_objV_valores)
        {
            // ExecuteScalar gives the first column of the first row, or null when the query
            // returns no rows.
            return fp_obj_ejecutar(p_str_sql, p_trn, p_objV_valores, t_cmd => t_cmd.ExecuteScalar());
        }
    }
}
