using System;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Goods receipts (entradas): created by parameters (codes of the related rows) or from JSON,
    /// then items added (IDocumentoDetallable). Results are "ok|id" or "fallo|mensaje"
    /// (DocumentoServicio.f_str_crearDocumento).
    /// </summary>
    class RemisionEntrada : DocumentoServicio, IDocumentoEntrable
    {
        public RemisionEntrada(int idUsuarioActual, string eid, string uid) : base(idUsuarioActual, eid, uid)
        {
        }

        /// <summary>
        /// Creates a receipt. documento_padre is the "prefix-number" of the document it is made from
        /// (an order); prefijo the prefix of its subtype (none: the profile's); prioridadDocumento,
        /// tercero_cliente, tercero_proveedor, tercero_transportador and sucursal are codes, usuario_recibe
        /// the user name of who receives, moneda the currency's abbreviation; ids_contactos the ids of its
        /// contacts, separated by commas. A code that names nothing fails before anything is saved. See
        /// fp_str_crear for the values taken when left out.
        /// </summary>
        public string f_str_crearDocumentoEntrada(string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh,
            string prioridadDocumento, string tercero_cliente, string sucursal, string ids_contactos, string telefonoEntrega, string direccionEntrega, string asunto, string solicitante,
            string usuario_recibe, string tercero_proveedor, string tercero_transportador, string observaciones, string moneda, bool esPorAjuste, string documento_codigo)
        {
            string t_str_error = "";
            doc_documento_entrada t_obj_entrada = new doc_documento_entrada(idUsuarioActual)
            {
                a_int_id_documento = f_int_documentoXidentificador(documento_padre, ref t_str_error),
                a_int_id_subtipoDocumento = f_int_idXcodigo("doc_subtipoDocumento", "prefijo", prefijo, ref t_str_error, (int)enu_tipoDocumento.entrada),
                a_dat_fecha_fh = fecha_fh,
                a_dat_fechaSugerida_fh = fechaSugerida_fh,
                a_int_id_prioridadDocumento = f_int_idXcodigo("doc_prioridadDocumento", "prioridadDocumento_codigo", prioridadDocumento, ref t_str_error, (int)enu_tipoDocumento.entrada),
                a_int_id_tercero_cliente = f_int_idXcodigo("ter_tercero", "tercero_codigo", tercero_cliente, ref t_str_error),
                a_int_id_sucursal = f_int_idXcodigo("ter_sucursal", "sucursal_codigo", sucursal, ref t_str_error),
                a_str_telefonoEntrega = telefonoEntrega,
                a_str_direccionEntrega = direccionEntrega,
                a_str_asunto = asunto,
                a_str_solicitante = solicitante,
                a_int_id_usuario_recibe = f_int_idXcodigo("seg_usuario", "usuario", usuario_recibe, ref t_str_error),
                a_int_id_tercero_proveedor = f_int_idXcodigo("ter_tercero", "tercero_codigo", tercero_proveedor, ref t_str_error),
                a_int_id_tercero_transportador = f_int_idXcodigo("ter_tercero", "tercero_codigo", tercero_transportador, ref t_str_error),
                a_str_observaciones = observaciones,
                a_int_id_moneda = f_int_idXcodigo("gen_moneda", "abreviatura", moneda, ref t_str_error),
                a_bol_esPorAjuste = esPorAjuste,
                a_str_documento_codigo = documento_codigo
            };
            return t_str_error != "" ? respuesta.fallo + "|" + t_str_error : fp_str_crear(t_obj_entrada, ids_contactos, null);
        }

        /// <summary>
        /// Creates a receipt from the columns of p_job_entrada (id_... keys hold ids), with its items
        /// (doc_itemDocumento) and attributes (atributos). p_obj_entrada is the receipt, assigned even
        /// when validation fails. Returns "ok|id", the "schema|" text of a missing or wrong field, or
        /// "fallo|mensaje".
        /// </summary>
        public string f_str_crearEntrada(JObject p_job_entrada, out doc_documento_entrada p_obj_entrada)
        {
            object t_obj_entrada = new doc_documento_entrada(idUsuarioActual);
            string t_str_error = new Miscelanea().f_str_validarJSONObjeto(p_job_entrada, "doc_documento.entrada", ref t_obj_entrada);
            p_obj_entrada = (doc_documento_entrada)t_obj_entrada;
            return t_str_error != "" ? t_str_error : fp_str_crear(p_obj_entrada, "", p_job_entrada);
        }

        /// <summary>
        /// Completes the receipt and creates it (f_str_crearDocumento): no date is now, a priority
        /// without limit date gives the date plus its response time; who receives is required.
        /// </summary>
        private string fp_str_crear(doc_documento_entrada p_obj_entrada, string p_str_contactos, JObject p_job_detalles)
        {
            if (p_obj_entrada.a_dat_fecha_fh.Year <= 1900) p_obj_entrada.a_dat_fecha_fh = DateTime.Now;
            if (p_obj_entrada.a_dat_fechaLimite_fh.Year <= 1900 && p_obj_entrada.a_int_id_prioridadDocumento > 0)
                p_obj_entrada.a_dat_fechaLimite_fh = f_dat_fechaLimite(p_obj_entrada.a_int_id_prioridadDocumento, p_obj_entrada.a_dat_fecha_fh, idUsuarioActual);
            return f_str_crearDocumento(p_obj_entrada, enu_tipoDocumento.entrada, "doc_documento.entrada", p_str_contactos, p_job_detalles);
        }
    }
}
