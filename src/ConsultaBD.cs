using System;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Generic reads of any table or view by name.
    /// </summary>
    public class ConsultaBD
    {
        /// <summary>
        /// Rows of a table or view: filter, field list and order are SQL texts of the caller; the
        /// company condition goes first when eid is given and the table is per company.
        /// </summary>
        public DataTable f_dtt_datosXtabla(string nombre_tabla, string p_str_filtro, string p_str_campos, string eid = null, string p_str_orden = null)
        {
            return tablaBase.f_dtt_consultar(nombre_tabla.Trim('[', ']'), p_str_filtro, p_str_orden, p_str_campos, eid);
        }

        /// <summary>
        /// The id of the first row of the table whose column campo holds valor (only active rows
        /// when p_bol_activos), or 0 when there is none. A campo with spaces is a condition ending
        /// in the column ("id_catalogo=5 and id_listaPrecio") and goes as it is.
        /// </summary>
        public int f_int_buscarValor(string campo, string valor, string tabla, bool p_bol_activos = false)
        {
            return tablaBase.f_int_primerID(tabla.Trim('[', ']'), (campo.StartsWith("[") || campo.Contains(" ") ? campo : "[" + campo + "]") + " = @p0" + (p_bol_activos ? " and active = 1" : ""), "", valor ?? "");
        }
    }
}
