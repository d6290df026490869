namespace capadatos.samm_datos
{
    /// <summary>
    /// Goods issues: a document (doc_documento, same id) with the issue's own columns.
    /// </summary>
    public class doc_documento_salida : doc_documento
    {
        public int a_int_id_sucursal;
        public int a_int_id_tercero_transportador;
        public int a_int_id_usuario_recibe;

        public doc_documento_salida(int p_int_idUsuario) : base("doc_documento.salida", p_int_idUsuario) { }
        public doc_documento_salida(int p_int_id, int p_int_idUsuario) : base("doc_documento.salida", p_int_id, p_int_idUsuario) { }
    }
}
