using capadatos.samm_datos;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Expenses (gastos): created from JSON with their items, whose planned figures are worked out
    /// from quantity, unit value, discount and VAT (IDocumentoDetallable).
    /// </summary>
    class DocumentoGasto : DocumentoServicio, IDocumentoGasto
    {
        public DocumentoGasto(int idUsuarioActual, string eid, string uid) : base(idUsuarioActual, eid, uid)
        {
        }

        /// <summary>
        /// Creates an expense from the columns of p_job_gasto (id_... keys hold ids; its date fecha_fh
        /// is required; id_documento the document it belongs to), with its items (doc_itemDocumento)
        /// and attributes (atributos), through f_str_crearDocumento. p_obj_gasto is the expense,
        /// assigned even when validation fails. Returns "ok|id", the "schema|" text of a missing or
        /// wrong field, or "fallo|mensaje".
        /// </summary>
        public string f_str_crearGasto(JObject p_job_gasto, out doc_documento_gasto p_obj_gasto)
        {
            object t_obj_gasto = new doc_documento_gasto(idUsuarioActual);
            string t_str_error = new Miscelanea().f_str_validarJSONObjeto(p_job_gasto, "doc_documento.gasto", ref t_obj_gasto);
            p_obj_gasto = (doc_documento_gasto)t_obj_gasto;
            return t_str_error != "" ? t_str_error : f_str_crearDocumento(p_obj_gasto, enu_tipoDocumento.gasto, "doc_documento.gasto", "", p_job_gasto);
        }
    }
}
