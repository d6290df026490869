/*
 * Records which contact belongs to which document as one row per pair, built on the table base
 * with a query helper over the table itself.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The contacts (ter_contacto) of a document, who get its mail.
    /// </summary>
    public class doc_documento_contacto : tablaBase
    {
        public int a_int_id_documento;
        public int a_int_id_contacto;

        public doc_documento_contacto(int p_int_idUsuario) : base("doc_documento_contacto", p_int_idUsuario) { }
        public doc_documento_contacto(int p_int_id, int p_int_idUsuario) : base("doc_documento_contacto", p_int_id, p_int_idUsuario) { }

        /// <summary>
        /// Filter, order, fields and company id pass unchanged to the inherited f_dtt_consultar.
        /// </summary>
        public static DataTable f_dttdoc_documento_contactos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_documento_contacto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
