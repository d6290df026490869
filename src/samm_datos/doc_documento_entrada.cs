namespace capadatos.samm_datos
{
    /// <summary>
    /// Goods receipts; the row has the id of its document.
    /// </summary>
    public class doc_documento_entrada : tablaBase
    {
        public int a_int_id_sucursal;
        public int a_int_id_tercero_transportador;
        public int a_int_id_usuario_recibe;

        public doc_documento_entrada(int p_int_idUsuario) : base("doc_documento.entrada", p_int_idUsuario) { }
        public doc_documento_entrada(int p_int_id, int p_int_idUsuario) : base("doc_documento.entrada", p_int_id, p_int_idUsuario) { }
    }
}
