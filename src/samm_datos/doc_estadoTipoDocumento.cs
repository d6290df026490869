/*
 * Binds the document-state table to tablaBase and forwards its query to f_dtt_consultar. Each
 * state belongs to the type in a_int_id_tipoDocumento, and f_int_estadoSiguiente in
 * ort_reporteTecnico joins on that column and on orden.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// States of each document type (new, approved, closed...), with their code and order.
    /// </summary>
    public class doc_estadoTipoDocumento : tablaBase
    {
        public string a_str_estadoTipoDocumento;
        /// <summary>
        /// The state's code, kept apart from its display name in a_str_estadoTipoDocumento.
        /// </summary>
        public string a_str_estadoTipoDocumento_codigo;
        public int a_int_id_tipoDocumento;

        public doc_estadoTipoDocumento(int p_int_idUsuario) : base("doc_estadoTipoDocumento", p_int_idUsuario) { }
        public doc_estadoTipoDocumento(int p_int_id, int p_int_idUsuario) : base("doc_estadoTipoDocumento", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_estadoTipoDocumentos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_estadoTipoDocumento", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
