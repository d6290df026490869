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
    }
}
