namespace capadatos.samm_datos
{
    /// <summary>
    /// Requisitions; the row has the id of its document.
    /// </summary>
    public class doc_documento_requisicion : tablaBase
    {
        public int a_int_id_sucursal;

        public doc_documento_requisicion(int p_int_idUsuario) : base("doc_documento.requisicion", p_int_idUsuario) { }
        public doc_documento_requisicion(int p_int_id, int p_int_idUsuario) : base("doc_documento.requisicion", p_int_id, p_int_idUsuario) { }
    }
}
