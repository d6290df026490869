using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Document flows: a document of subtype [id_subtipoDocumento.destino] may be made from one of
    /// [id_subtipoDocumento.origen] in state [id_estadoTipoDocumento.origen] (0 and 0: made from nothing);
    /// the origin then moves to [id_estadoTipoDocumento.resultado], and with replicarItems its items are
    /// copied into the new document.
    /// </summary>
    public class doc_flujoDocumento : tablaBase
    {
        public int a_int_id_subtipoDocumento_origen;
        public int a_int_id_estadoTipoDocumento_origen;
        public int a_int_id_subtipoDocumento_destino;
        public int a_int_id_estadoTipoDocumento_resultado;
        public bool a_bol_replicarItems;

        public doc_flujoDocumento(int p_int_idUsuario) : base("doc_flujoDocumento", p_int_idUsuario) { }
        public doc_flujoDocumento(int p_int_id, int p_int_idUsuario) : base("doc_flujoDocumento", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_flujoDocumento: the role keys as id_subtipoDocumento_origen, ..., plus the document type of each subtype as doc_subtipoDocumento_origen_id_tipoDocumento and doc_subtipoDocumento_destino_id_tipoDocumento.</summary>
        public static DataTable f_dttdoc_flujoDocumentos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_flujoDocumento", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
