using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using samm_logica;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Quotes made by parameters (FabricaDocumentos.obtenerCotizacion): the quote with its document,
    /// its fields for the API and its attributes; its items are added through
    /// f_str_agregarDetalleDocumentoPlaneado. Results are "ok|id" or "fallo|mensaje".
    /// </summary>
    class Cotizacion : DocumentoServicio, IDocumentoCotizable
    {
        public Cotizacion(int idUsuarioActual, string eid, string uid) : base(idUsuarioActual, eid, uid)
        {
        }

        /// <summary>
        /// Creates a quote in state NUE of the quote subtype with prefix p_str_prefijo (the subtype set
        /// for the user's profile when empty). The references are looked up in the company: the client
        /// by its nit (the user's client when empty), the branch by its name among the client's (the
        /// client's first when empty), the equipment by its serial, the advisor by its login (the
        /// current user when empty), the currency by its code (currency 1 when empty), the origin
        /// document by "prefijo-numero"; one given and not found fails before anything is saved. A
        /// priority code of the quotes sets the priority and the due date (none when not found).
        /// p_str_idsContactos, ids of contacts separated by commas, are linked to the quote. Then the
        /// initial state goes into the history, its mail goes out and, from an origin, the origin's
        /// flow applies (a flow must lead to the subtype). Returns "ok|id" or "fallo|mensaje".
        /// </summary>
        public string f_str_crearDocumentoCotizacion(string p_str_documentoPadre, string p_str_prefijo, DateTime p_dat_fecha_fh, DateTime p_dat_fechaSugerida_fh,
           string p_str_prioridadDocumento, string p_str_terceroCliente, string p_str_sucursal, string p_str_equipoSerial, string p_str_usuarioAsesor,
           string p_str_documentoCotizacion, string p_str_contacto, string p_str_cargo, string p_str_email, int p_int_validez, string p_str_encabezado, string p_str_condiciones, string p_str_notas, string p_str_documentoCodigo,
           bool p_bol_esAIU, double p_dbl_porcentajeA, double p_dbl_porcentajeI, double p_dbl_porcentajeU, double p_dbl_valorA, double p_dbl_valorI, double p_dbl_valorU, string p_str_moneda, string p_str_idsContactos)
        {
            doc_documento_cotizacion t_obj_cot = new doc_documento_cotizacion(idUsuarioActual);
            t_obj_cot.a_int_id_subtipoDocumento = string.IsNullOrEmpty(p_str_prefijo) ? f_obj_ObtenerSubtipoConfigurado("doc_documento.cotizacion").a_int_id
                : tablaBase.f_int_primerID("doc_subtipoDocumento", "prefijo = @p0 and id_tipoDocumento = @p1", eid, p_str_prefijo, (int)enu_tipoDocumento.cotizacion);
            if (t_obj_cot.a_int_id_subtipoDocumento == 0) return respuesta.fallo + "|No existe el subtipo de cotización " + p_str_prefijo;
            t_obj_cot.a_str_prefijo = new doc_subtipoDocumento(t_obj_cot.a_int_id_subtipoDocumento, idUsuarioActual).a_str_prefijo;
            t_obj_cot.a_int_id_tercero_cliente = string.IsNullOrEmpty(p_str_terceroCliente) ? f_int_clienteUsuarioAutenticado() : tablaBase.f_int_primerID("ter_tercero", "tercero_nit = @p0", eid, p_str_terceroCliente);
            if (t_obj_cot.a_int_id_tercero_cliente == 0) return respuesta.fallo + "|No existe el cliente " + p_str_terceroCliente;
            t_obj_cot.a_int_id_sucursal = string.IsNullOrEmpty(p_str_sucursal) ? f_int_sucursalXDefecto(t_obj_cot.a_int_id_tercero_cliente)
                : tablaBase.f_int_primerID("ter_sucursal", "sucursal = @p0 and id_tercero = @p1", eid, p_str_sucursal, t_obj_cot.a_int_id_tercero_cliente);
            if (!string.IsNullOrEmpty(p_str_sucursal) && t_obj_cot.a_int_id_sucursal == 0) return respuesta.fallo + "|No existe la sucursal " + p_str_sucursal + " del cliente";
            t_obj_cot.a_int_id_equipo = string.IsNullOrEmpty(p_str_equipoSerial) ? 0 : tablaBase.f_int_primerID("equ_equipo", "equipo_serial = @p0", eid, p_str_equipoSerial);
            if (!string.IsNullOrEmpty(p_str_equipoSerial) && t_obj_cot.a_int_id_equipo == 0) return respuesta.fallo + "|No existe el equipo " + p_str_equipoSerial;
            t_obj_cot.a_int_id_usuario_asesor = string.IsNullOrEmpty(p_str_usuarioAsesor) ? idUsuarioActual : tablaBase.f_int_primerID("seg_usuario", "usuario = @p0", eid, p_str_usuarioAsesor);
            if (t_obj_cot.a_int_id_usuario_asesor == 0) return respuesta.fallo + "|No existe el usuario " + p_str_usuarioAsesor;
            t_obj_cot.a_int_id_moneda = string.IsNullOrEmpty(p_str_moneda) ? 1 : tablaBase.f_int_primerID("gen_moneda", "moneda_codigo = @p0", eid, p_str_moneda);
            if (t_obj_cot.a_int_id_moneda == 0) return respuesta.fallo + "|No existe la moneda " + p_str_moneda;
            if (!string.IsNullOrEmpty(p_str_documentoPadre))
            {
                doc_documento t_obj_padre = new doc_documento(f_int_obtenerID(p_str_documentoPadre), idUsuarioActual);
                if (t_obj_padre.a_int_id == 0) return respuesta.fallo + "|No existe el documento " + p_str_documentoPadre;
                if (doc_flujoDocumento.f_dttdoc_flujoDocumentos("active = 1 and id_subtipoDocumento_origen = " + t_obj_padre.a_int_id_subtipoDocumento + " and id_estadoTipoDocumento_origen = "
                    + t_obj_padre.a_int_id_estadoTipoDocumento + " and id_subtipoDocumento_destino = " + t_obj_cot.a_int_id_subtipoDocumento, "", "id", eid).Rows.Count == 0)
                    return respuesta.fallo + "|error_flujoDocumento";
                t_obj_cot.a_int_id_documento = t_obj_padre.a_int_id;
            }
            string[] t_strV_contactos = (p_str_idsContactos ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray();
            int t_int_contacto;
            string t_str_contacto = t_strV_contactos.FirstOrDefault(c => !int.TryParse(c, out t_int_contacto));
            if (t_str_contacto != null) return respuesta.fallo + "|No es un id de contacto: " + t_str_contacto;

            doc_prioridadDocumento t_obj_prioridad = f_obj_obtenerPrioridadDocumento(p_str_prioridadDocumento, enu_tipoDocumento.cotizacion);
            if (t_obj_prioridad != null)
            {
                t_obj_cot.a_int_id_prioridadDocumento = t_obj_prioridad.a_int_id;
                t_obj_cot.a_dat_fechaLimite_fh = f_dat_fechaLimite(t_obj_prioridad.a_int_id, p_dat_fecha_fh, idUsuarioActual);
            }
            t_obj_cot.a_int_id_estadoTipoDocumento = Documento.f_int_estadoDocumento("NUE", (int)enu_tipoDocumento.cotizacion, eid);
            t_obj_cot.a_dat_fecha_fh = p_dat_fecha_fh;
            t_obj_cot.a_dat_fechaSugerida_fh = p_dat_fechaSugerida_fh;
            t_obj_cot.a_str_documento = t_obj_cot.a_str_documento_cotizacion = p_str_documentoCotizacion;
            t_obj_cot.a_str_contacto = p_str_contacto;
            t_obj_cot.a_str_cargo = p_str_cargo;
            t_obj_cot.a_str_email = p_str_email;
            t_obj_cot.a_int_validez = p_int_validez;
            t_obj_cot.a_str_encabezado = p_str_encabezado;
            t_obj_cot.a_str_condiciones = p_str_condiciones;
            t_obj_cot.a_str_notas = p_str_notas;
            t_obj_cot.a_str_documento_codigo = p_str_documentoCodigo;
            t_obj_cot.a_bol_esAIU = p_bol_esAIU;
            t_obj_cot.a_dbl_procentajeA = p_dbl_porcentajeA;
            t_obj_cot.a_dbl_procentajeI = p_dbl_porcentajeI;
            t_obj_cot.a_dbl_procentajeU = p_dbl_porcentajeU;
            t_obj_cot.a_dbl_valorA = p_dbl_valorA;
            t_obj_cot.a_dbl_valorI = p_dbl_valorI;
            t_obj_cot.a_dbl_valorU = p_dbl_valorU;

            string t_str_error = t_obj_cot.f_strInsertar(uid, eid);
            foreach (string t_str_id in t_strV_contactos)
                if (t_str_error == "") t_str_error = new doc_documento_contacto(idUsuarioActual) { a_int_id_documento = t_obj_cot.a_int_id, a_int_id_contacto = int.Parse(t_str_id) }.f_strInsertar(uid, eid);
            if (t_str_error == "") t_str_error = f_str_accionesAlCrearDocumento(t_obj_cot.a_int_id, t_obj_cot.a_int_documento_numero);
            return t_str_error == "" ? respuesta.ok + "|" + t_obj_cot.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>
        /// The quote with id p_str_idCot for the API: {"respuesta", "id", "mensaje"} (Miscelanea.f_job_generarRespuesta),
        /// "cotizacion" (its row of view_doc_documento_cotizacion), "doc_itemDocumento" (its active items
        /// with their planned figures, in order) and the sums of those items "subtotal", "iva" and
        /// "total". An unknown quote gives "fallo" and no quote.
        /// </summary>
        public JObject f_job_obtenerDocumento_CamposMostrarApi(string p_str_idCot)
        {
            int t_int_id;
            int.TryParse(p_str_idCot, out t_int_id);
            DataTable t_dtt = doc_documento_cotizacion.f_dttdoc_documento_cotizaciones("id = " + t_int_id, "", "", eid);
            JObject t_job = Miscelanea.f_job_generarRespuesta(t_dtt.Rows.Count > 0 ? t_int_id : 0, "", "No existe la cotización " + p_str_idCot, "");
            if (t_dtt.Rows.Count == 0) return t_job;
            DataTable t_dtt_items = doc_itemDocumento.f_dttdoc_itemDocumentos("active = 1 and id_documento = " + t_int_id, "id",
                "id, id_catalogo, itemDocumento, itemDocumento_codigo, detalle, cantidadPlaneado, valorUnitarioPlaneado, porcdto, porciva, subtotalPlaneado, ivaPlaneado, totalPlaneado", eid);
            t_job["cotizacion"] = JArray.FromObject(t_dtt)[0];
            t_job["doc_itemDocumento"] = JArray.FromObject(t_dtt_items);
            foreach (string t_str_cifra in new[] { "subtotal", "iva", "total" })
                t_job[t_str_cifra] = t_dtt_items.Rows.Cast<DataRow>().Sum(r => (double)tablaBase.f_obj_convertir(r[t_str_cifra + "Planeado"], typeof(double)));
            return t_job;
        }

        /// <summary>
        /// The attributes of the quote p_str_documento ("prefijo-numero"): {"respuesta", "id",
        /// "mensaje"} (Miscelanea.f_job_generarRespuesta) and "atributos", its values (id_atributo,
        /// atributo_codigo, atributo, documentoAtributo, id_opcionAtributo) in order. A document that
        /// is not a quote gives "fallo" and no attributes.
        /// </summary>
        public JObject f_job_atributosCotizacion(string p_str_documento)
        {
            int t_int_id = new doc_documento_cotizacion(f_int_obtenerID(p_str_documento ?? ""), idUsuarioActual).a_int_id;
            JObject t_job = Miscelanea.f_job_generarRespuesta(t_int_id, "", "No existe la cotización " + p_str_documento, "");
            t_job["atributos"] = JArray.FromObject(doc_documentoAtributo.f_dttdoc_documentoAtributos("id_documento = " + t_int_id, "id",
                "id_atributo, cat_atributo_atributo_codigo as atributo_codigo, cat_atributo_atributo as atributo, documentoAtributo, id_opcionAtributo", eid));
            return t_job;
        }
    }
}
