namespace capadatos.samm_datos
{
    /// <summary>
    /// Comments on a document: a title and a text, the date they are ordered by and the date they were first written.
    /// </summary>
    public class doc_documentoComentario : tablaBase
    {
        public bool a_bol_cerrada;
        public bool a_bol_recordar;
        public int a_int_id_documento;
        public string a_str_documentoComentario;
        public string a_str_comentario;
        public System.DateTime a_dat_fechaOrden;
        public System.DateTime a_dat_fechaOriginal;

        public doc_documentoComentario(int p_int_idUsuario) : base("doc_documentoComentario", p_int_idUsuario) { }
        public doc_documentoComentario(int p_int_id, int p_int_idUsuario) : base("doc_documentoComentario", p_int_id, p_int_idUsuario) { }
    }
}
