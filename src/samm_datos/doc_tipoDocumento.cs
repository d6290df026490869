namespace capadatos.samm_datos
{
    /// <summary>
    /// Document types (enu_tipoDocumento): their code (the name of their table class, e.g.
    /// doc_documento_ot) and whether they take goods out of stock.
    /// </summary>
    public class doc_tipoDocumento : tablaBase
    {
        public bool a_bol_esSalida;

        public doc_tipoDocumento(int p_int_idUsuario) : base("doc_tipoDocumento", p_int_idUsuario) { }
        public doc_tipoDocumento(int p_int_id, int p_int_idUsuario) : base("doc_tipoDocumento", p_int_id, p_int_idUsuario) { }
    }
}
