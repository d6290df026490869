namespace capadatos.samm_datos
{
    /// <summary>
    /// Document subtypes, each of one document type, with the prefix of their documents.
    /// </summary>
    public class doc_subtipoDocumento : tablaBase
    {
        public int a_int_id_tipoDocumento;
        public string a_str_prefijo;

        public doc_subtipoDocumento(int p_int_idUsuario) : base("doc_subtipoDocumento", p_int_idUsuario) { }
        public doc_subtipoDocumento(int p_int_id, int p_int_idUsuario) : base("doc_subtipoDocumento", p_int_id, p_int_idUsuario) { }

        public static System.Data.DataTable f_dttdoc_subtipoDocumentos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_subtipoDocumento", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
