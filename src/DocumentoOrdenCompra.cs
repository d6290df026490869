/*
 * Creates a purchase order from JSON: Miscelanea validates it into a doc_documento_ordenCompra,
 * the prefix comes from its subtype, the header is inserted, and details are added by the
 * inherited f_str_agregarDetallesDocumento. Unlike the quotation JSON route, no state or currency
 * defaults are filled and no totals are computed. It returns "ok|" or the first error text.
 */
using Newtonsoft.Json.Linq;

namespace renrevan {
    internal class DocumentoOrdenCompra : DocumentoServicio, IDocumentoOrdenCompra, IDocumentoDetallable {
        private Miscelanea a_miscelanea { get; }

        public DocumentoOrdenCompra(int idUsuarioActual, string eid, string uid)
            : base(idUsuarioActual, eid, uid) {
            this.a_miscelanea = new Miscelanea();
        }

        public string f_str_crearOrdenCompra(JObject p_job_ordenCompra, out capadatos.samm_datos.doc_documento_ordenCompra p_obj_ordenCompra) {
            string str;
            object objOrdenCompra = new capadatos.samm_datos.doc_documento_ordenCompra(this.idUsuarioActual);

            str = this.a_miscelanea.f_str_validarJSONObjeto(p_job_ordenCompra, "doc_documento.ordenCompra", ref objOrdenCompra);
            p_obj_ordenCompra = (capadatos.samm_datos.doc_documento_ordenCompra)objOrdenCompra;
            if ( ! string.IsNullOrEmpty(str) ) {
                return str;
            }

            p_obj_ordenCompra.a_str_prefijo = new capadatos.samm_datos.doc_subtipoDocumento( p_obj_ordenCompra.a_int_id_subtipoDocumento, this.idUsuarioActual ).a_str_prefijo;
            str = p_obj_ordenCompra.f_strInsertar( this.uid, this.eid );
            if ( string.IsNullOrEmpty(str) ) {
                // Reloaded by the new id so the out value reflects the stored order; it stays
                // reassigned even when the details then fail.
                p_obj_ordenCompra = new capadatos.samm_datos.doc_documento_ordenCompra( p_obj_ordenCompra.a_int_id, idUsuarioActual );
                str = f_str_agregarDetallesDocumento(p_obj_ordenCompra.a_int_id, p_job_ordenCompra);
                if ( string.IsNullOrEmpty(str) ) {
                    return "ok|";
                }
            }
            return str;
        }

    }
}
