using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Purchase orders: a document (doc_documento, same id) with the order's own columns.
    /// </summary>
    public class doc_documento_ordenCompra : doc_documento
    {
        public int a_int_id_sucursal;

        public doc_documento_ordenCompra(int p_int_idUsuario) : base("doc_documento.ordenCompra", p_int_idUsuario) { }
        public doc_documento_ordenCompra(int p_int_id, int p_int_idUsuario) : base("doc_documento.ordenCompra", p_int_id, p_int_idUsuario) { }
    }
}
