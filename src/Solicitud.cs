using System;
using System.Data;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Service requests (solicitudes): created by parameters (codes of the related rows) or from
    /// JSON, queried, and the requests of the current user's client. Results are "ok|id" or
    /// "fallo|mensaje" (DocumentoServicio.f_str_crearDocumento).
    /// </summary>
    class Solicitud : DocumentoServicio, IDocumentoSolicitud
    {
        public Solicitud(int idUsuarioActual, string eid, string uid) : base(idUsuarioActual, eid, uid)
        {
        }

        /// <summary>
        /// Creates a request. documento_padre is the "prefix-number" of the document it is made from;
        /// prefijo the prefix of its subtype (none: the profile's); prioridadDocumento, tercero_cliente,
        /// tercero_proveedor, sucursal, zona and departamentoSolicitud are codes, equipoSerial a serial,
        /// medioSolicitud the channel's name (MedioSolicitud); contactos the ids of its contacts,
        /// separated by commas. A code that names nothing fails before anything is saved. See
        /// fp_str_crear for the values taken when left out.
        /// </summary>
        public string f_str_crearDocumentoSolicitud(string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh,
            string prioridadDocumento, string tercero_cliente, string sucursal, string equipoSerial, string zona, string contactos, string solicitante,
            string cargo, string direccion, string telefono, string email, string departamentoSolicitud, string medioSolicitud, string motivoServicio, string tercero_proveedor, bool solucion, string documento_codigo)
        {
            string t_str_error = "";
            doc_documento_solicitud t_obj_solicitud = new doc_documento_solicitud(idUsuarioActual)
            {
                a_int_id_documento = f_int_documentoXidentificador(documento_padre, ref t_str_error),
                a_int_id_subtipoDocumento = f_int_idXcodigo("doc_subtipoDocumento", "prefijo", prefijo, ref t_str_error, (int)enu_tipoDocumento.solicitud),
                a_dat_fecha_fh = fecha_fh,
                a_dat_fechaSugerida_fh = fechaSugerida_fh,
                a_int_id_prioridadDocumento = f_int_idXcodigo("doc_prioridadDocumento", "prioridadDocumento_codigo", prioridadDocumento, ref t_str_error, (int)enu_tipoDocumento.solicitud),
                a_int_id_tercero_cliente = f_int_idXcodigo("ter_tercero", "tercero_codigo", tercero_cliente, ref t_str_error),
                a_int_id_sucursal = f_int_idXcodigo("ter_sucursal", "sucursal_codigo", sucursal, ref t_str_error),
                a_int_id_equipo = f_int_idXcodigo("equ_equipo", "equipo_serial", equipoSerial, ref t_str_error),
                a_int_id_zona = f_int_idXcodigo("gen_zona", "zona_codigo", zona, ref t_str_error),
                a_str_solicitante = solicitante,
                a_str_cargo = cargo,
                a_str_direccion = direccion,
                a_str_telefono = telefono,
                a_str_email = email,
                a_int_id_departamentoSolicitud = f_int_idXcodigo("ort_departamentoSolicitud", "departamentoSolicitud_codigo", departamentoSolicitud, ref t_str_error),
                a_int_id_medioSolicitud = fp_int_medioSolicitud(medioSolicitud, ref t_str_error),
                a_str_motivoServicio = motivoServicio,
                a_int_id_tercero_proveedor = f_int_idXcodigo("ter_tercero", "tercero_codigo", tercero_proveedor, ref t_str_error),
                a_bol_solucion = solucion,
                a_str_documento_codigo = documento_codigo
            };
            return t_str_error != "" ? respuesta.fallo + "|" + t_str_error : fp_str_crear(t_obj_solicitud, contactos, null);
        }

        public DataTable f_dtt_consultarSolicitud(string p_str_filtro, string p_str_orden, string p_str_campo, string p_str_eid)
        {
            return doc_documento_solicitud.f_dttdoc_documento_solicitudes(p_str_filtro, p_str_orden, p_str_campo, p_str_eid);
        }

        /// <summary>
        /// Creates a request from the columns of p_job_solicitud (id_... keys hold ids), with its items
        /// (doc_itemDocumento) and attributes (atributos); the channel may come by its name in
        /// medioSolicitud. p_obj_solicitud is the request, assigned even when validation fails.
        /// Returns "ok|id", the "schema|" text of a missing or wrong field, or "fallo|mensaje".
        /// </summary>
        public string f_str_crearSolicitud(JObject p_job_solicitud, out doc_documento_solicitud p_obj_solicitud)
        {
            object t_obj_solicitud = new doc_documento_solicitud(idUsuarioActual);
            string t_str_error = new Miscelanea().f_str_validarJSONObjeto(p_job_solicitud, "doc_documento.solicitud", ref t_obj_solicitud);
            p_obj_solicitud = (doc_documento_solicitud)t_obj_solicitud;
            if (t_str_error != "") return t_str_error;
            if (p_job_solicitud["medioSolicitud"] != null)
                p_obj_solicitud.a_int_id_medioSolicitud = fp_int_medioSolicitud(p_job_solicitud["medioSolicitud"].ToString(), ref t_str_error);
            return t_str_error != "" ? respuesta.fallo + "|" + t_str_error : fp_str_crear(p_obj_solicitud, "", p_job_solicitud);
        }

        /// <summary>The active requests of the current user's client (seg_usuario.[id_tercero.cliente]), newest first; none for a user without client.</summary>
        public DataTable f_dtt_obtenerMisSolicitudes()
        {
            return doc_documento_solicitud.f_dttdoc_documento_solicitudes("active = 1 and [id_tercero.cliente] = " + f_int_clienteUsuarioAutenticado() + " and [id_tercero.cliente] > 0", "id desc", "", eid);
        }

        /// <summary>The id of the request channel named p_str_medio; 0 for none, and an unknown one puts "No existe el medio de solicitud ..." in p_str_error when still empty.</summary>
        private int fp_int_medioSolicitud(string p_str_medio, ref string p_str_error)
        {
            if (string.IsNullOrEmpty(p_str_medio)) return 0;
            int t_int_id = new MedioSolicitud().f_int_obtenerID(p_str_medio);
            if (t_int_id == 0 && p_str_error == "") p_str_error = "No existe el medio de solicitud " + p_str_medio;
            return t_int_id;
        }

        /// <summary>
        /// Completes the request and creates it (f_str_crearDocumento): no date is now, no client is
        /// the current user's, no branch is the client's default one, and a priority without limit
        /// date gives the date plus its response time.
        /// </summary>
        private string fp_str_crear(doc_documento_solicitud p_obj_solicitud, string p_str_contactos, JObject p_job_detalles)
        {
            if (p_obj_solicitud.a_dat_fecha_fh.Year <= 1900) p_obj_solicitud.a_dat_fecha_fh = DateTime.Now;
            if (p_obj_solicitud.a_int_id_tercero_cliente == 0) p_obj_solicitud.a_int_id_tercero_cliente = f_int_clienteUsuarioAutenticado();
            if (p_obj_solicitud.a_int_id_sucursal == 0) p_obj_solicitud.a_int_id_sucursal = f_int_sucursalXDefecto(p_obj_solicitud.a_int_id_tercero_cliente);
            if (p_obj_solicitud.a_dat_fechaLimite_fh.Year <= 1900 && p_obj_solicitud.a_int_id_prioridadDocumento > 0)
                p_obj_solicitud.a_dat_fechaLimite_fh = f_dat_fechaLimite(p_obj_solicitud.a_int_id_prioridadDocumento, p_obj_solicitud.a_dat_fecha_fh, idUsuarioActual);
            return f_str_crearDocumento(p_obj_solicitud, enu_tipoDocumento.solicitud, "doc_documento.solicitud", p_str_contactos, p_job_detalles);
        }
    }
}
