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
    }
}
