/*
 * Keeps one row per state change; doc_documento.f_dtt_estadosXdocumento reads them by ascending id
 * to list a document's states oldest first.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// History of the states of each document, with the motive and notes of each change.
    /// </summary>
    public class doc_documento_estadoTipoDocumento : tablaBase
    {
        public int a_int_id_documento;
        public int a_int_id_estadoTipoDocumento;
        /// <summary>
        /// That reader left-joins the motive, so an unmatched motive id still lists the row with a
        /// null motivoestado, while an unmatched state id drops the row.
        /// </summary>
        public int a_int_id_motivoestado;
        public string a_str_notas;

        public doc_documento_estadoTipoDocumento(int p_int_idUsuario) : base("doc_documento_estadoTipoDocumento", p_int_idUsuario) { }
        public doc_documento_estadoTipoDocumento(int p_int_id, int p_int_idUsuario) : base("doc_documento_estadoTipoDocumento", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_documento_estadoTipoDocumentos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_documento_estadoTipoDocumento", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
