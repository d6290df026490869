/*
 * Binds the project–branch link table to tablaBase. The constructors pass pro_proyecto_sucursal
 * and the user id, and the static query reads that table with the caller's filter, order, columns
 * and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Branches (ter_sucursal) of a project: [id_documento.proyecto] is the project's document.
    /// </summary>
    public class pro_proyecto_sucursal : tablaBase
    {
        public string a_str_proyectoSucursal;
        /// <summary>
        /// Branch id. pro_reporteActividad also records a branch for each report in its own
        /// id_sucursal.
        /// </summary>
        public int a_int_id_sucursal;
        public int a_int_id_documento_proyecto;
        public bool a_bol_active = true;

        public pro_proyecto_sucursal(int p_int_idUsuario) : base("pro_proyecto_sucursal", p_int_idUsuario) { }
        public pro_proyecto_sucursal(int p_int_id, int p_int_idUsuario) : base("pro_proyecto_sucursal", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_proyecto_sucursales(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_proyecto_sucursal", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
