/*
 * Links one executor to one project document per row, declaring just the two ids and an active
 * flag over the table base, plus a direct query on doc_documento_proyecto_ejecutores.
 */
using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Assigns an executor (pro_ejecutores) to a project: [id_documento.proyecto] is the project's document.
    /// </summary>
    public class doc_documento_proyecto_ejecutores : tablaBase
    {
        public int a_int_id_documento_proyecto;
        public int a_int_id_ejecutores;
        /// <summary>
        /// Starts true, so a new link is active unless the caller clears it.
        /// </summary>
        public bool a_bol_active = true;

        public doc_documento_proyecto_ejecutores(int p_int_idUsuario) : base("doc_documento_proyecto_ejecutores", p_int_idUsuario) { }
        public doc_documento_proyecto_ejecutores(int p_int_id, int p_int_idUsuario) : base("doc_documento_proyecto_ejecutores", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_documento_proyecto_ejecutoreses(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_documento_proyecto_ejecutores", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
