/*
 * Reads one worksheet of an Excel file through the Jet OLE DB provider, with the first row used as
 * column names. Each data row is turned into an insert into a table of the same name as the sheet.
 * The header names become the column list, and each row's cell texts become the value list, both
 * comma-joined in column order. The strings returned by the inserts are concatenated with no
 * separator. The factory returns a new instance on every call.
 */
using System;
using System.Data;
using System.Data.OleDb;
using capadatos.samm_datos;

namespace renrevan
{
    public class FabricaImportarExcel
    {
        public static IImportarExcel f_obj_ImportarExcel()
        {
            return new ImportarExcel();
        }
    }

    internal class ImportarExcel : IImportarExcel
    {
        #region Funciones
        /// <summary>
        /// método para importar una tabla de excel a base de datos
        /// </summary>
        private string fp_str_ImportarExcel(string p_str_tabla, string rutaarchivo)
        {
            string strcampos = "*";
          
            DataTable dttExcel = f_dtt_cargarHoja(strcampos, p_str_tabla, rutaarchivo);
            string strColumnas = "";
            string strValores = "";
            string resultado = "";
            //Obtengo los encabezados de la hoja (hdr=yes) para convertirlos en las columnas de mi tabla destino
            foreach (DataColumn element in dttExcel.Columns)
            {
                strColumnas += "," + element.ColumnName;
            }
            // Drops the leading comma. The check avoids Remove failing when the sheet has no
            // columns.
            if (strColumnas != "")
                strColumnas = strColumnas.Remove(0, 1);
            //Recorro el DataTable para generar las consultas sql
            foreach (DataRow row in dttExcel.Rows)
            {
                strValores = "";
                foreach (var element in row.ItemArray)
                {
                    // Cells are added as their ToString text, so headers A,B and a row holding 1
                    // and x give columns "A,B" and values "1,x".
                    strValores += "," + element.ToString();
                }
                if (strValores != "")
                    strValores = strValores.Remove(0,1);
                resultado += tablas.f_str_insertar(p_str_tabla, strColumnas, strValores);              
            }
            return resultado;
        }
        #endregion

        #region Ap
        public string p_dtt_ImportarExcel(string p_str_tabla, string rutaarchivo)
        {
            return fp_str_ImportarExcel(p_str_tabla, rutaarchivo);
        }
        #endregion

        #region RutinasPersonalizadas
        /// <summary>
        /// Carga la información de la hoja seleccionada y retorna un datatable
        /// </summary>
        private DataTable f_dtt_cargarHoja(string p_str_campos, string p_str_nombreHoja, string rutaarchivo)
        {
            OleDbConnection conn = null;
            DataSet dts = new DataSet();
            try
            {
                //Convertir archivo a base de datos, Excel
                conn = new OleDbConnection(@"Provider=Microsoft.Jet.Oledb.4.0;" + "data source=" + rutaarchivo + ";Extended properties='Excel 8.0;hdr=yes;imex=1'");
                // The sheet name is bracket-quoted, with "]" doubled, and the "$" suffix selects
                // the worksheet. A null name is treated as empty.
                string sql = @"SELECT " + p_str_campos + " FROM [" + (p_str_nombreHoja ?? "").Replace("]", "]]") + "$]";
                OleDbDataAdapter dad = new OleDbDataAdapter(sql, conn);
                conn.Open();
                dad.Fill(dts);
            }
            catch (OleDbException e)
            {
                // Only OleDbException is wrapped, keeping its message and stack trace. Other
                // exceptions pass through unchanged.
                String error = e.Message + ". " + e.StackTrace;
                throw new ApplicationException(error, e);
            }
            finally
            {
                // The connection is closed on both success and failure.
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            // Fill puts the sheet into the DataSet's first table.
            return dts.Tables[0];
        }
        #endregion

    }
}
