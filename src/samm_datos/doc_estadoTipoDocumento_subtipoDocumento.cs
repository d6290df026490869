using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The state changes each document subtype allows: from id_estadoTipoDocumento to
    /// [id_estadoTipoDocumento.destino]. Its query reads the view
    /// view_doc_estadoTipoDocumento_subtipoDocumento, which adds the target state's columns as
    /// doc_estadoTipoDocumento_destino_&lt;column&gt;.
    /// </summary>
    public class doc_estadoTipoDocumento_subtipoDocumento : tablaBase
    {
        public doc_estadoTipoDocumento_subtipoDocumento(int p_int_idUsuario) : base("doc_estadoTipoDocumento_subtipoDocumento", p_int_idUsuario) { }
        public doc_estadoTipoDocumento_subtipoDocumento(int p_int_id, int p_int_idUsuario) : base("doc_estadoTipoDocumento_subtipoDocumento", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_estadoTipoDocumento_subtipoDocumentos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_estadoTipoDocumento_subtipoDocumento", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
