using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Generic reads of any table or view by name.
    /// </summary>
    public class ConsultaBD
    {
        /// <summary>
        /// Rows of a table (through its view when it has one) or view: filter, field list and order
        /// are SQL texts of the caller; the company condition goes first when eid is given and the
        /// table is per company.
        /// </summary>
        public DataTable f_dtt_datosXtabla(string nombre_tabla, string p_str_filtro, string p_str_campos, string eid = null, string p_str_orden = null)
        {
            string t_str_tabla = nombre_tabla.Trim('[', ']');
            return tablaBase.f_dtt_consultar(fp_str_origen(t_str_tabla), p_str_filtro, p_str_orden, p_str_campos, Aplicacion.f_bol_tablaMultiempresa(t_str_tabla) ? eid : null);
        }

        private static readonly ConcurrentDictionary<string, string> m_dic_origen = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// What a read of a table by name reads: its view view_tabla when the schema has one, since
        /// callers ask for the view's denormalised columns by the table's name (e.g.
        /// equ_equipo_horometroActual of cnt_contratoEquipo); else the table.
        /// </summary>
        private static string fp_str_origen(string p_str_tabla)
        {
            return m_dic_origen.GetOrAdd(p_str_tabla, t =>
            {
                try { tablas.f_dtt_ejecutarcomando("select * from [view_" + t + "] where 1 = 0"); return "view_" + t; }
                catch (DbException) { return t; }
            });
        }

        /// <summary>
        /// The id of the first row of the table whose column campo holds valor (only active rows
        /// when p_bol_activos), or 0 when there is none.
        /// </summary>
        public int f_int_buscarValor(string campo, string valor, string tabla, bool p_bol_activos = false)
        {
            DataTable t_dtt = tablaBase.f_dtt_consultar(tabla.Trim('[', ']'), (campo.StartsWith("[") ? campo : "[" + campo + "]") + " = @p0" + (p_bol_activos ? " and active = 1" : ""), "id", "top 1 id", "", valor ?? "");
            return t_dtt.Rows.Count > 0 ? Convert.ToInt32(t_dtt.Rows[0]["id"]) : 0;
        }
    }
}
