namespace capadatos.samm_datos
{
    /// <summary>
    /// The value of an attribute on a document (text, or a chosen option).
    /// </summary>
    public class doc_documentoAtributo : tablaBase
    {
        public int a_int_id_documento;
        public int a_int_id_atributo;
        public int a_int_id_opcionAtributo;
        public string a_str_documentoAtributo;

        public doc_documentoAtributo(int p_int_idUsuario) : base("doc_documentoAtributo", p_int_idUsuario) { }
        public doc_documentoAtributo(int p_int_id, int p_int_idUsuario) : base("doc_documentoAtributo", p_int_id, p_int_idUsuario) { }
    }
}
