/*
 * Builds an outgoing document from JSON in strict order. The payload is validated into a
 * doc_documento_salida, which takes its subtype's prefix, is inserted, and then gets detail lines
 * through the inherited f_str_agregarDetallesDocumento using the new id. Each step runs only when
 * the previous one returned an empty string, so the first error message is returned. "ok|" means
 * every step succeeded.
 */
using Newtonsoft.Json.Linq;
using System.Data.Common;
using System.Web.ModelBinding;
using capadatos.samm_datos;

namespace renrevan
{
    class DocumentoSalida : DocumentoServicio, IDocumentoSalida, IDocumentoDetallable
    {
        public DocumentoSalida(int idUsuarioActual, string eid, string uid)
            : base(idUsuarioActual, eid, uid)
        {
        }

        public string f_str_crearSalida(JObject p_job_salida, out doc_documento_salida p_obj_salida)
        {
            string t_str_resp = "";
            // Declared as object because a ref argument must match the validator's parameter type
            // exactly.
            object t_obj_salida = new doc_documento_salida(idUsuarioActual);
            t_str_resp = new Miscelanea().f_str_validarJSONObjeto(p_job_salida, "doc_documento.salida", ref t_obj_salida);
            p_obj_salida = (doc_documento_salida)t_obj_salida;
            if (t_str_resp == "")
            {
                p_obj_salida.a_str_prefijo = new doc_subtipoDocumento(p_obj_salida.a_int_id_subtipoDocumento, idUsuarioActual).a_str_prefijo;
                t_str_resp = p_obj_salida.f_strInsertar(uid, eid, null);
                if (t_str_resp == "")
                {
                    t_str_resp = f_str_agregarDetallesDocumento(p_obj_salida.a_int_id, p_job_salida);
                    if (t_str_resp == "")
                    {
                        t_str_resp = "ok|";
                    }
                }
            }
            return t_str_resp;
        }
    }
}
