/*
 * Maps the doc_documento_proyecto_recursoFisico table onto tablaBase. Both constructors pass the
 * table name and the user id; the second also passes a row id. The static query forwards its
 * filter, order, column list and eid to f_dtt_consultar on the same table.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Assigns a physical resource (pro_recursoFisico) to a project: [id_documento.proyecto] is the project's document.
    /// </summary>
    public class doc_documento_proyecto_recursoFisico : tablaBase
    {
        public int a_int_id_documento_proyecto;
        public int a_int_id_recursoFisico;
        /// <summary>
        /// A new instance carries true until the caller clears it.
        /// </summary>
        public bool a_bol_active = true;

        public doc_documento_proyecto_recursoFisico(int p_int_idUsuario) : base("doc_documento_proyecto_recursoFisico", p_int_idUsuario) { }
        public doc_documento_proyecto_recursoFisico(int p_int_id, int p_int_idUsuario) : base("doc_documento_proyecto_recursoFisico", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_documento_proyecto_recursoFisicos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_documento_proyecto_recursoFisico", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
