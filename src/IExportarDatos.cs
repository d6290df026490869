/*
 * Declares generic table data export.
 */
using System.Data;

namespace renrevan
{
    public interface IExportarDatos
    {
        /// <summary>
        /// The table name is a string, as are the filter, fields and order.
        /// </summary>
        DataTable p_dtt_Datos(string p_str_tabla, string filtro, string campos, string orden);
    }
}
