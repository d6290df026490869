using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Rentals: a document (doc_documento, same id) with the rental's own columns.
    /// </summary>
    public class doc_documento_alquiler : doc_documento
    {
        public int a_int_id_sucursal;
        public int a_int_id_equipo;
        public string a_str_documento_alquiler;
        public bool a_bol_active;

        public doc_documento_alquiler(int p_int_idUsuario) : base("doc_documento.alquiler", p_int_idUsuario) { }
        public doc_documento_alquiler(int p_int_id, int p_int_idUsuario) : base("doc_documento.alquiler", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_alquiler: the document's columns, the rental's, and doc_documento_alquiler_documento_codigo.</summary>
        public static DataTable f_dttdoc_documento_alquileres(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documento_alquiler", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
