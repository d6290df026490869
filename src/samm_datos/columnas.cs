using System.Data;
using System.Data.Common;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Column metadata of a table.
    /// </summary>
    public static class columnas
    {
        /// <summary>
        /// The columns of a table (its dotted name): columna, and requerido = 1 for those the table
        /// declares not null, apart from the ones the data layer fills (id, eid, uid).
        /// </summary>
        public static DataTable f_dtt_columnas(string p_str_tabla)
        {
            DataTable t_dtt = new DataTable("columnas");
            t_dtt.Columns.Add("columna", typeof(string));
            t_dtt.Columns.Add("requerido", typeof(int));
            foreach (DataRow t_drw in Conexion.f_dtt_esquema("select * from [" + p_str_tabla + "] where 1 = 0").Rows)
            {
                string t_str_columna = t_drw["ColumnName"].ToString();
                bool t_bol_propia = t_str_columna == "id" || t_str_columna == "eid" || t_str_columna == "uid";
                t_dtt.Rows.Add(t_str_columna, !t_bol_propia && !(bool)t_drw["AllowDBNull"] ? 1 : 0);
            }
            return t_dtt;
        }
    }
}
