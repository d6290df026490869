/*
 * Binds the pending-type table to tablaBase and forwards its query to f_dtt_consultar, with the
 * caller's filter, order, columns and eid unchanged.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Types of pending items of documents. A new row starts active.
    /// </summary>
    public class doc_tipoPendiente : tablaBase
    {
        public string a_str_tipoPendiente;
        /// <summary>
        /// A fresh instance carries true until the caller clears it.
        /// </summary>
        public bool a_bol_active = true;

        public doc_tipoPendiente(int p_int_idUsuario) : base("doc_tipoPendiente", p_int_idUsuario) { }
        public doc_tipoPendiente(int p_int_id, int p_int_idUsuario) : base("doc_tipoPendiente", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_tipoPendientes(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_tipoPendiente", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
