/*
 * Binds the executor table to tablaBase and reads it through the inherited f_dtt_consultar with
 * the caller's filter, order, columns and eid.
 */
using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Executors: a user who works on projects, with a cost per time unit.
    /// </summary>
    public class pro_ejecutores : tablaBase
    {
        public int a_int_id_usuario;
        public string a_str_ejecutores;
        public string a_str_ejecutores_codigo;
        /// <summary>
        /// f_dbl_costoProyecto multiplies each active report's duracion by this column and adds up
        /// the products. For example, 3 hours at 20 plus 2 hours at 15 gives 90.
        /// </summary>
        public double a_dbl_costo;
        public string a_str_unidadTiempo;
        public bool a_bol_active = true;

        public pro_ejecutores(int p_int_idUsuario) : base("pro_ejecutores", p_int_idUsuario) { }
        public pro_ejecutores(int p_int_id, int p_int_idUsuario) : base("pro_ejecutores", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_ejecutoreses(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_ejecutores", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
