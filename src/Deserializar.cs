/*
 * Rebuilds a DataTable of string columns from text shaped like DataTableConverter output,
 * {name:[{k:v,...},...]}, or from a single {k:v,...} object, using plain string splitting rather
 * than a JSON parser. Column names come only from the first record; each later record fills the
 * matching columns and ignores other keys. Null input gives an empty table.
 */
using System;
using System.Data;

namespace renrevan
{
    public class Deserializar
    {
        public DataTable f_dtt_convertJSONtoDatatable(string p_str_json)
        {
            DataTable l_dttTable = new DataTable();
            string l_str_json = p_str_json, l_str_campos="";


            if(p_str_json != null)
            {

                if(l_str_json.Contains("[") && l_str_json.Contains("]"))
                {
                    // The table name is the text before the first '[' with '{' and ':' removed.
                    // Traced for {T:[{a:1,b:2},{a:3,b:4}]}: the name is T, the bracketed part
                    // becomes {a:1,b:2|a:3,b:4}, columns a and b come from the text before the
                    // first '|', and records split on '|'.
                    l_dttTable.TableName = l_str_json.Split("[".ToCharArray())[0].Replace("{", "").Replace(":", "");

                    l_str_json = l_str_json.Replace("[", "|").Replace("]", "|");
                    l_str_json = l_str_json.Split("|".ToCharArray())[1];
                    l_str_json = l_str_json.Replace("},{", "|");
                    l_str_campos = l_str_json.Split("|".ToCharArray())[0];
                    l_str_campos = l_str_campos.Replace("{", "");
                    s_agregarColumnas(ref l_dttTable, l_str_campos);
                    s_agregarRegistros(ref l_dttTable, l_str_json);

                }
                else
                {
                    s_agregarColumnas(ref l_dttTable, l_str_json.Replace("{", "").Replace("}", ""));
                    s_agregarRegistros(ref l_dttTable, l_str_json.Replace("{", "").Replace("}", "") +"|");
                }
            }
            return l_dttTable;
        }

        public DataTable f_dtt_convertJSONtoDatatable2(string p_str_json)
        {
            DataTable l_dttTable = new DataTable();
            string l_str_json = p_str_json, l_str_campos = "";
            // Unlike the first version, every double quote is removed first, so a quoted key such
            // as "a" becomes column a; the first version keeps the quotes in names and values.
            if (l_str_json != null)
                l_str_json = l_str_json.Replace("\"", "");
            if (p_str_json != null)
            {

                if (l_str_json.Contains("[") && l_str_json.Contains("]"))
                {
                    l_dttTable.TableName = l_str_json.Split("[".ToCharArray())[0].Replace("{", "").Replace(":", "");

                    l_str_json = l_str_json.Replace("[", "|").Replace("]", "|");
                    l_str_json = l_str_json.Split("|".ToCharArray())[1];
                    l_str_json = l_str_json.Replace("},{", "|");
                    l_str_campos = l_str_json.Split("|".ToCharArray())[0];
                    l_str_campos = l_str_campos.Replace("{", "");
                    s_agregarColumnas(ref l_dttTable, l_str_campos);
                    s_agregarRegistros(ref l_dttTable, l_str_json);

                }
                else
                {
                    s_agregarColumnas(ref l_dttTable, l_str_json.Replace("{", "").Replace("}", ""));
                    s_agregarRegistros(ref l_dttTable, l_str_json.Replace("{", "").Replace("}", "") + "|");
                }
            }
            return l_dttTable;
        }

        private void s_agregarColumnas(ref DataTable p_dtt, string p_str_campos)
        {
            foreach(string l_str_col in p_str_campos.Split(",".ToCharArray()))
            {
                if(!p_dtt.Columns.Contains(l_str_col.Split(":".ToCharArray())[0]))
                {
                    // Columns.Add with only a name creates a string column; a name already present
                    // is skipped, so duplicate keys yield one column.
                    p_dtt.Columns.Add(l_str_col.Split(":".ToCharArray())[0]);
                }
            }
        }

        private void s_agregarRegistros(ref DataTable p_dtt, string p_str_registros)
        {
            string l_str_datofila="";
            foreach(string l_str_fila in p_str_registros.Split("|".ToCharArray()))
            {
                l_str_datofila = l_str_fila.Replace("{", "").Replace("}", "");
                // Empty pieces, such as the one after a trailing '|', are skipped.
                if(!l_str_datofila.Equals(""))
                {
                    p_dtt.Rows.Add(p_dtt.NewRow());
                    foreach(string l_str_dato in l_str_datofila.Split(",".ToCharArray()))
                    {
                        if (p_dtt.Columns.Contains(l_str_dato.Split(":".ToCharArray())[0]))
                        {
                            // The row was added above, so the last row is the one being filled;
                            // the value is everything after the first ':', so a:1:2 stores 1:2.
                            p_dtt.Rows[(p_dtt.Rows.Count - 1)][l_str_dato.Split(":".ToCharArray())[0]] = l_str_dato.Substring(l_str_dato.IndexOf(":") + 1);
                        }
                    }
                }
            }
        }

    }
}
