namespace capadatos.samm_datos
{
    /// <summary>
    /// Documents: the fields shared by every document type.
    /// </summary>
    public class doc_documento : tablaBase
    {
        public int a_int_id_subtipoDocumento;
        public int a_int_id_tercero_cliente;
        public int a_int_id_tercero_proveedor;

        public doc_documento(int p_int_idUsuario) : base("doc_documento", p_int_idUsuario) { }
        public doc_documento(int p_int_id, int p_int_idUsuario) : base("doc_documento", p_int_id, p_int_idUsuario) { }
    }
}
