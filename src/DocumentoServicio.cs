using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using samm_logica;
using samm_logica.samm_notificacion;
using Newtonsoft.Json.Linq;
using renrevan.Modelos.Documentos;

namespace renrevan
{
    /// <summary>
    /// The service document: what every kind of document shares (changes of state with their mail,
    /// lookups of documents, subtypes per profile, flows, priorities, item figures), on top of
    /// Documentos. FabricaDocumentos hands it out, and the document classes derive from it. Results
    /// are "ok|id" or "fallo|mensaje".
    /// </summary>
    class DocumentoServicio : Documentos, IDocumentoServicio
    {
        public DocumentoServicio(int idUsuarioActual, string eid, string uid) : base(idUsuarioActual, eid, uid)
        {
        }

        /// <summary>
        /// The documents to send of the subtype with code p_str_subtipoDocumentoCodigo in its
        /// document type's state with code p_str_estadoTipoDocumentoCodigo (f_dts_documentosEnviar);
        /// an unknown code gives empty tables.
        /// </summary>
        public DataSet f_dts_documentosAEnviar(string p_str_subtipoDocumentoCodigo, string p_str_estadoTipoDocumentoCodigo)
        {
            DataTable t_dtt_subtipo = tablaBase.f_dtt_consultar("doc_subtipoDocumento", "subtipoDocumento_codigo = @p0", "id", "top 1 id, id_tipoDocumento", eid, p_str_subtipoDocumentoCodigo ?? "");
            int t_int_subtipo = 0, t_int_estado = 0;
            if (t_dtt_subtipo.Rows.Count > 0)
            {
                t_int_subtipo = Convert.ToInt32(t_dtt_subtipo.Rows[0]["id"]);
                t_int_estado = Documento.f_int_estadoDocumento(p_str_estadoTipoDocumentoCodigo, Convert.ToInt32(t_dtt_subtipo.Rows[0]["id_tipoDocumento"]), eid);
            }
            return f_dts_documentosEnviar(t_int_subtipo.ToString(), t_int_estado.ToString());
        }

        public JObject f_job_listarCamposXSubtipo(int p_int_idSubtipo, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos)
        {
            return f_job_listarCamposXSubtipoDocumento(p_int_idSubtipo, p_lst_filtrosDinamicos);
        }

        public void f_actualizarEjecutadosYPlaneados(ref doc_itemDocumento t_obj_itemDocumento, enu_replicarItems p_int_replicarItems, enu_replicarItems p_int_replicarItemsActividades, enu_tipoPreliquidacion p_tipoPreliquidacion, double p_dbl_trm, bool p_bol_modificarCantidades)
        {
            fp_actualizarEjecutadosYPlaneados(ref t_obj_itemDocumento, p_int_replicarItems, p_int_replicarItemsActividades, p_tipoPreliquidacion, p_dbl_trm, p_bol_modificarCantidades);
        }

        public void f_subtotales(ref doc_itemDocumento p_obj_itemdocumento, int p_int_idTipoDocumento)
        {
            fp_subtotales(ref p_obj_itemdocumento, p_int_idTipoDocumento);
        }

        /// <summary>
        /// Moves the document to state p_int_idEstado, which must be a state of its document type: the
        /// state (and the closing date, when one later than 1900 is given) is saved, the history gets
        /// the change with the document's motive and the notes (a comment too, when there are notes);
        /// with p_bol_permitirEnvioCorreo the mail of the change goes out (Correo); with
        /// p_bol_cierreSOL, closing (CER) a document made from a service request closes the request
        /// too. This layer keeps no stock, so p_bol_afectaInventario changes nothing here. Returns
        /// "ok|id of the document" or "fallo|mensaje" (the state may have changed when only the mail
        /// failed).
        /// </summary>
        public string f_str_cambiarEstadoDocumento(ref doc_documento p_obj_documento, int p_int_idEstado, DateTime p_dat_fechaCierre, bool p_bol_permitirEnvioCorreo = true, string p_str_notas = "", bool p_bol_cierreSOL = true, DataTable p_dtt_correosAlternativos = null, string[] p_strV_rutaReporte = null, string[] p_strV_rutaAdjuntos = null, bool p_bol_afectaInventario = true, string p_str_responderA = "", string p_str_token = "")
        {
            if (p_obj_documento == null || new doc_documento(p_obj_documento.a_int_id, idUsuarioActual).a_int_id == 0)
                return respuesta.fallo + "|No existe el documento " + (p_obj_documento == null ? "" : p_obj_documento.a_int_id.ToString());
            doc_estadoTipoDocumento t_obj_estado = new doc_estadoTipoDocumento(p_int_idEstado, idUsuarioActual);
            if (t_obj_estado.a_int_id == 0 || t_obj_estado.a_int_id_tipoDocumento != p_obj_documento.a_int_id_tipodocumento())
                return respuesta.fallo + "|El estado " + p_int_idEstado + " no es un estado del tipo de documento";

            p_obj_documento.a_int_id_estadoTipoDocumento = p_int_idEstado;
            if (p_dat_fechaCierre.Year > 1900) p_obj_documento.a_dat_fechaCierre_ff = p_dat_fechaCierre;
            string t_str_error = p_obj_documento.f_strActualizar();
            if (t_str_error == "")
                t_str_error = f_str_agregarHistorico(p_obj_documento, p_int_idEstado, eid, uid, idUsuarioActual, p_str_notas ?? "", true);
            if (t_str_error == "" && p_bol_permitirEnvioCorreo)
            {
                Correo t_obj_correo = new Correo(Miscelanea.f_str_sitioWeb(), eid);
                if (t_obj_correo.f_bol_validarEnviodeCorreos())
                    t_str_error = t_obj_correo.f_str_enviarCorreoCambioEstado(p_obj_documento, "", uid, idUsuarioActual, p_dtt_correosAlternativos, p_strV_rutaReporte, p_strV_rutaAdjuntos, p_str_responderA, p_str_token);
            }
            if (t_str_error == "" && p_bol_cierreSOL && t_obj_estado.a_str_estadoTipoDocumento_codigo == "CER" && p_obj_documento.a_int_id_documento > 0)
            {
                doc_documento t_obj_solicitud = new doc_documento(p_obj_documento.a_int_id_documento, idUsuarioActual);
                int t_int_cerrada = Documento.f_int_estadoDocumento("CER", (int)enu_tipoDocumento.solicitud, eid);
                if (t_obj_solicitud.a_int_id_tipodocumento() == (int)enu_tipoDocumento.solicitud && t_int_cerrada > 0 && t_obj_solicitud.a_int_id_estadoTipoDocumento != t_int_cerrada)
                {
                    string t_str_solicitud = f_str_cambiarEstadoDocumento(ref t_obj_solicitud, t_int_cerrada, p_dat_fechaCierre, p_bol_permitirEnvioCorreo, p_str_notas, false, null, null, null, p_bol_afectaInventario, p_str_responderA, p_str_token);
                    if (t_str_solicitud.StartsWith(respuesta.fallo + "|")) t_str_error = t_str_solicitud.Substring(respuesta.fallo.ToString().Length + 1);
                }
            }
            return t_str_error == "" ? respuesta.ok + "|" + p_obj_documento.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>
        /// Moves the document with code p_str_codDoc (else the one with prefix, number and version) to
        /// the state with code p_str_codEstado of its document type, with the motive of that state
        /// with code p_str_codMotivoEstado (none when empty) and p_str_mensaje as notes, mailing
        /// p_dtt_correos when it has rows (see the other overload). The new history row's id comes back
        /// in p_int_idDocumentoEstadoTipoDocumento. Returns "ok|id of the document" or "fallo|mensaje".
        /// </summary>
        public string f_str_cambiarEstadoDocumento(string p_str_prefijo, string p_str_numero, string p_str_version, string p_str_mensaje, string p_str_codEstado, string p_str_codDoc, string p_str_codMotivoEstado, DataTable p_dtt_correos, out int p_int_idDocumentoEstadoTipoDocumento)
        {
            p_int_idDocumentoEstadoTipoDocumento = 0;
            int t_int_idDocumento = 0;
            string t_str_resultado = !string.IsNullOrEmpty(p_str_codDoc) ? f_str_buscarDocumentoXcod(p_str_codDoc) : f_str_buscarDocumento(ref t_int_idDocumento, p_str_prefijo, p_str_numero, p_str_version);
            if (!t_str_resultado.StartsWith(respuesta.ok + "|")) return t_str_resultado;

            doc_documento t_obj_documento = new doc_documento(int.Parse(t_str_resultado.Split('|')[1]), idUsuarioActual);
            int t_int_estado = Documento.f_int_estadoDocumento(p_str_codEstado, t_obj_documento.a_int_id_tipodocumento(), eid);
            if (t_int_estado == 0) return respuesta.fallo + "|No existe el estado " + p_str_codEstado;
            t_obj_documento.a_int_id_motivoestado = 0;
            if (!string.IsNullOrEmpty(p_str_codMotivoEstado))
            {
                DataTable t_dtt_motivo = tablaBase.f_dtt_consultar("doc_motivoestado", "motivoestado_codigo = @p0 and id_estadoTipoDocumento = @p1", "id", "top 1 id", eid, p_str_codMotivoEstado, t_int_estado);
                if (t_dtt_motivo.Rows.Count == 0) return respuesta.fallo + "|No existe el motivo " + p_str_codMotivoEstado + " del estado " + p_str_codEstado;
                t_obj_documento.a_int_id_motivoestado = Convert.ToInt32(t_dtt_motivo.Rows[0]["id"]);
            }

            t_str_resultado = f_str_cambiarEstadoDocumento(ref t_obj_documento, t_int_estado, DateTime.MinValue, true, p_str_mensaje ?? "", true, p_dtt_correos);
            DataTable t_dtt_historico = doc_documento_estadoTipoDocumento.f_dttdoc_documento_estadoTipoDocumentos("id_documento = " + t_obj_documento.a_int_id, "id desc", "top 1 id", eid);
            if (t_dtt_historico.Rows.Count > 0 && t_obj_documento.a_int_id_estadoTipoDocumento == t_int_estado)
                p_int_idDocumentoEstadoTipoDocumento = Convert.ToInt32(t_dtt_historico.Rows[0]["id"]);
            return t_str_resultado;
        }

        /// <summary>
        /// The id of the company's document with prefix p_str_prefijo and number p_str_numero, into
        /// p_int_idDoc (0 when there is none): of version p_str_version, or its latest version when
        /// that is empty. Returns "ok|id" or "fallo|mensaje".
        /// </summary>
        public string f_str_buscarDocumento(ref int p_int_idDoc, string p_str_prefijo, string p_str_numero, string p_str_version)
        {
            p_int_idDoc = 0;
            int t_int_numero, t_int_version = 0;
            if (!int.TryParse(p_str_numero, out t_int_numero) || (!string.IsNullOrEmpty(p_str_version) && !int.TryParse(p_str_version, out t_int_version)))
                return respuesta.fallo + "|Número o versión del documento no válidos: " + p_str_numero + " " + p_str_version;
            string t_str_filtro = "prefijo = @p0 and documento_numero = @p1" + (string.IsNullOrEmpty(p_str_version) ? "" : " and version = @p2");
            DataTable t_dtt = tablaBase.f_dtt_consultar("doc_documento", t_str_filtro, "version desc, id desc", "top 1 id", eid, p_str_prefijo ?? "", t_int_numero, t_int_version);
            if (t_dtt.Rows.Count == 0)
                return respuesta.fallo + "|No existe el documento " + p_str_prefijo + "-" + p_str_numero + (string.IsNullOrEmpty(p_str_version) ? "" : " versión " + p_str_version);
            p_int_idDoc = Convert.ToInt32(t_dtt.Rows[0]["id"]);
            return respuesta.ok + "|" + p_int_idDoc;
        }

        /// <summary>The company's document with code p_str_codDoc (documento_codigo): "ok|id" or "fallo|mensaje".</summary>
        public string f_str_buscarDocumentoXcod(string p_str_codDoc)
        {
            DataTable t_dtt = tablaBase.f_dtt_consultar("doc_documento", "documento_codigo = @p0", "id", "top 1 id", eid, p_str_codDoc ?? "");
            return t_dtt.Rows.Count > 0 ? respuesta.ok + "|" + t_dtt.Rows[0]["id"] : respuesta.fallo + "|No existe el documento " + p_str_codDoc;
        }

        /// <summary>
        /// The subtypes a profile may use for the documents of table p_str_tabla, as the company sets
        /// them in doc_subtipoDocumento_perfil, in the order they were set; a row with subtype 0 is the
        /// wildcard (all subtypes).
        /// </summary>
        private DataTable fp_dtt_subtiposXPerfil(int p_int_perfil, string p_str_tabla)
        {
            return tablaBase.f_dtt_consultar("doc_subtipoDocumento_perfil", "active = 1 and id_perfil = @p0 and tabla = @p1", "id", "id_subtipoDocumento", eid, p_int_perfil, p_str_tabla ?? "");
        }

        /// <summary>The first subtype set for the profile for table p_str_tabla (the wildcard aside); 0 when none.</summary>
        public int f_int_obtenerSubtipoXUsuario(int p_int_perfil, string p_str_tabla)
        {
            DataRow t_drw = fp_dtt_subtiposXPerfil(p_int_perfil, p_str_tabla).Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt32(r["id_subtipoDocumento"]) != 0);
            return t_drw == null ? 0 : Convert.ToInt32(t_drw["id_subtipoDocumento"]);
        }

        public DateTime f_dat_obtenerFechaLimite(int p_int_idPrioridad, DateTime p_dat_fecha)
        {
            return f_dat_fechaLimite(p_int_idPrioridad, p_dat_fecha, idUsuarioActual);
        }

        /// <summary>The subtypes set for the profile for table p_str_tabla (the wildcard aside), separated by commas; "" when none.</summary>
        public string f_str_obtenerSubtipoXPerfil(int p_int_perfil, string p_str_tabla)
        {
            return string.Join(",", fp_dtt_subtiposXPerfil(p_int_perfil, p_str_tabla).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["id_subtipoDocumento"])).Where(i => i != 0));
        }

        /// <summary>Whether the profile has the wildcard (all subtypes) for table p_str_tabla.</summary>
        public bool f_bol_subtipoconfigurdoXUsuario(int p_int_perfil, string p_str_tabla)
        {
            return fp_dtt_subtiposXPerfil(p_int_perfil, p_str_tabla).Rows.Cast<DataRow>().Any(r => Convert.ToInt32(r["id_subtipoDocumento"]) == 0);
        }

        /// <summary>
        /// Of the states of the document's type that the catalogue entries lead to
        /// (cat_catalogo_estadoTipoDocumento), the id of the last one in state order; 0 when none (or
        /// no document). p_str_dataJSON narrows the entries: a JSON array of catalogue ids or of
        /// objects with id_catalogo (items); when empty, the entries of the document's active items.
        /// </summary>
        public int f_int_obtenerIdEstadoDocumentoXOrdenUltimoCatalogo(int p_int_idDocumento, string p_str_dataJSON)
        {
            doc_documento t_obj_documento = new doc_documento(p_int_idDocumento, idUsuarioActual);
            if (t_obj_documento.a_int_id == 0) return 0;
            List<object> t_lst_valores = new List<object> { t_obj_documento.a_int_id_tipodocumento() };
            if (string.IsNullOrWhiteSpace(p_str_dataJSON))
                t_lst_valores.AddRange(doc_itemDocumento.f_dttdoc_itemDocumentos("active = 1 and id_documento = " + t_obj_documento.a_int_id, "id", "id_catalogo", "").Rows.Cast<DataRow>().Select(r => (object)(r["id_catalogo"] == DBNull.Value ? 0 : Convert.ToInt32(r["id_catalogo"]))));
            else
                t_lst_valores.AddRange(JArray.Parse(p_str_dataJSON).Select(t => (object)(t.Type == JTokenType.Object ? (int)t["id_catalogo"] : (int)t)));
            if (t_lst_valores.Count == 1) return 0;
            string t_str_catalogos = string.Join(", ", Enumerable.Range(1, t_lst_valores.Count - 1).Select(i => "@p" + i));
            DataTable t_dtt = tablaBase.f_dtt_consultar("doc_estadoTipoDocumento", "id_tipoDocumento = @p0 and id in (select id_estadoTipoDocumento from cat_catalogo_estadoTipoDocumento where active = 1 and id_catalogo in (" + t_str_catalogos + "))",
                "orden desc, id desc", "top 1 id", eid, t_lst_valores.ToArray());
            return t_dtt.Rows.Count > 0 ? Convert.ToInt32(t_dtt.Rows[0]["id"]) : 0;
        }

        /// <summary>The company's documents to synchronise, each with the integration point that listens to its state.</summary>
        public List<DocumentosASincronizar> f_objV_obtenerDocumentosASincronizar()
        {
            return doc_documento.f_dtt_documentosASincronizar(eid).Rows.Cast<DataRow>()
                .Select(r => new DocumentosASincronizar { id_documento = Convert.ToInt32(r["id_documento"]), id_puntoIntegracion = Convert.ToInt32(r["id_puntoIntegracion"]) }).ToList();
        }

        doc_flujoDocumento IDocumentoServicio.f_obj_obtenerFlujoDocumentoXOrigen(int p_int_idSubTipoDocumentoOrigen, int p_int_idEstadoTipoDocumentoOrigen, enu_tipoDocumento p_enu_tipoDocumentoDestino)
        {
            return f_obj_obtenerFlujoDocumentoXOrigen(p_int_idSubTipoDocumentoOrigen, p_int_idEstadoTipoDocumentoOrigen, p_enu_tipoDocumentoDestino);
        }

        /// <summary>The first active flow (by id) from subtype p_int_idSubTipoDocumentoOrigen, in any state, to a document of type p_enu_tipoDocumentoDestino; null when none.</summary>
        public doc_flujoDocumento f_obj_obtenerFlujoDocumentoXSubtipoDocumentoOrigen(int p_int_idSubTipoDocumentoOrigen, enu_tipoDocumento p_enu_tipoDocumentoDestino)
        {
            DataTable t_dtt = doc_flujoDocumento.f_dttdoc_flujoDocumentos(string.Format("active = 1 and id_subtipoDocumento_origen = {0} and doc_subtipoDocumento_destino_id_tipoDocumento = {1}", p_int_idSubTipoDocumentoOrigen, (int)p_enu_tipoDocumentoDestino), "id", "id", eid);
            return t_dtt.Rows.Count == 0 ? null : new doc_flujoDocumento(Convert.ToInt32(t_dtt.Rows[0]["id"]), idUsuarioActual);
        }

        doc_prioridadDocumento IDocumentoServicio.f_obj_obtenerPrioridadDocumento(string p_str_codigoPrioridadDocumento, enu_tipoDocumento p_enu_tipoDocumento)
        {
            return f_obj_obtenerPrioridadDocumento(p_str_codigoPrioridadDocumento, p_enu_tipoDocumento);
        }

        /// <summary>The company's active flows from the subtypes of document type p_int_idTipoDocumento, by id, with the columns of view_doc_flujoDocumento.</summary>
        public JArray f_jar_obtenerFlujosXTipoDocumento(int p_int_idTipoDocumento)
        {
            return JArray.FromObject(doc_flujoDocumento.f_dttdoc_flujoDocumentos("active = 1 and doc_subtipoDocumento_origen_id_tipoDocumento = " + p_int_idTipoDocumento, "id", "", eid));
        }

        /// <summary>
        /// The subtype set for the current user's profile for the documents of table p_str_tabla
        /// (f_int_obtenerSubtipoXUsuario); an empty one (id 0) when none is set.
        /// </summary>
        protected doc_subtipoDocumento f_obj_ObtenerSubtipoConfigurado(string p_str_tabla)
        {
            DataTable t_dtt = seg_usuario.f_dttseg_usuarios("id = " + idUsuarioActual, "", "id_perfil", "");
            int t_int_perfil = t_dtt.Rows.Count > 0 && t_dtt.Rows[0]["id_perfil"] != DBNull.Value ? Convert.ToInt32(t_dtt.Rows[0]["id_perfil"]) : 0;
            return new doc_subtipoDocumento(f_int_obtenerSubtipoXUsuario(t_int_perfil, p_str_tabla), idUsuarioActual);
        }

        /// <summary>The client (ter_tercero) the current user belongs to; 0 when none.</summary>
        protected int f_int_clienteUsuarioAutenticado()
        {
            DataTable t_dtt = seg_usuario.f_dttseg_usuarios("id = " + idUsuarioActual, "", "[id_tercero.cliente] as id_tercero", "");
            return t_dtt.Rows.Count > 0 && t_dtt.Rows[0]["id_tercero"] != DBNull.Value ? Convert.ToInt32(t_dtt.Rows[0]["id_tercero"]) : 0;
        }

        /// <summary>The client's default branch: its first one (by id); 0 when it has none.</summary>
        protected int f_int_sucursalXDefecto(int p_int_id_tercero_cliente)
        {
            DataTable t_dtt = ter_sucursal.f_dttter_sucursales("id_tercero = " + p_int_id_tercero_cliente, "id", "top 1 id", eid);
            return t_dtt.Rows.Count > 0 ? Convert.ToInt32(t_dtt.Rows[0]["id"]) : 0;
        }

        /// <summary>
        /// The id of the company's row of p_str_tabla whose column p_str_campo holds p_str_valor (of
        /// document type p_int_idTipoDocumento when one is given: subtypes, priorities); 0 for an empty
        /// value. A value that names no row gives 0 and, when p_str_error is still empty, puts there
        /// "No existe p_str_campo p_str_valor".
        /// </summary>
        protected int f_int_idXcodigo(string p_str_tabla, string p_str_campo, string p_str_valor, ref string p_str_error, int p_int_idTipoDocumento = -1)
        {
            if (string.IsNullOrEmpty(p_str_valor)) return 0;
            int t_int_id = tablaBase.f_int_primerID(p_str_tabla, "[" + p_str_campo + "] = @p0" + (p_int_idTipoDocumento < 0 ? "" : " and id_tipoDocumento = @p1"), eid,
                p_int_idTipoDocumento < 0 ? new object[] { p_str_valor } : new object[] { p_str_valor, p_int_idTipoDocumento });
            if (t_int_id > 0) return t_int_id;
            if (p_str_error == "") p_str_error = "No existe " + p_str_campo + " " + p_str_valor;
            return 0;
        }

        /// <summary>The id of the company's document "prefix-number" (f_int_obtenerID); 0 for an empty one, and one that names none puts "No existe el documento ..." in p_str_error when still empty.</summary>
        protected int f_int_documentoXidentificador(string p_str_documento, ref string p_str_error)
        {
            if (string.IsNullOrEmpty(p_str_documento)) return 0;
            int t_int_id = f_int_obtenerID(p_str_documento);
            if (t_int_id == 0 && p_str_error == "") p_str_error = "No existe el documento " + p_str_documento;
            return t_int_id;
        }

        /// <summary>
        /// Creates document p_obj_documento of type p_enu_tipo, whose table is p_str_tabla: without a
        /// subtype it takes the one set for the user's profile (f_obj_ObtenerSubtipoConfigurado), which
        /// must be of that type and gives the prefix; without a state it starts in NUE; the fields the
        /// table requires must hold values; an active flow must lead from the document it is made from
        /// (id_documento, in its subtype and state) or from none (0, 0) to its subtype. Then it is
        /// inserted with the next number of its prefix, and the creation actions run (history, mail,
        /// the origin's state and items: f_str_accionesAlCrearDocumento); the contacts with the ids of
        /// p_str_contactos (separated by commas) join it; the items and attributes of p_job_detalles
        /// (when given) are added. Returns "ok|id", "fallo|mensaje" ("fallo|error_flujoDocumento" when
        /// no flow fits; the document stays when a step after the insert failed), or the "schema|"
        /// text of a missing field.
        /// </summary>
        protected string f_str_crearDocumento(doc_documento p_obj_documento, enu_tipoDocumento p_enu_tipo, string p_str_tabla, string p_str_contactos, JObject p_job_detalles)
        {
            if (p_obj_documento.a_int_id_subtipoDocumento == 0) p_obj_documento.a_int_id_subtipoDocumento = f_obj_ObtenerSubtipoConfigurado(p_str_tabla).a_int_id;
            doc_subtipoDocumento t_obj_subtipo = new doc_subtipoDocumento(p_obj_documento.a_int_id_subtipoDocumento, idUsuarioActual);
            if (t_obj_subtipo.a_int_id == 0 || t_obj_subtipo.a_int_id_tipoDocumento != (int)p_enu_tipo)
                return respuesta.fallo + "|No hay un subtipo de documento de " + p_enu_tipo + ": " + p_obj_documento.a_int_id_subtipoDocumento;
            p_obj_documento.a_str_prefijo = t_obj_subtipo.a_str_prefijo;
            if (p_obj_documento.a_int_id_estadoTipoDocumento == 0) p_obj_documento.a_int_id_estadoTipoDocumento = Documento.f_int_estadoDocumento("NUE", (int)p_enu_tipo, eid);
            if (p_obj_documento.a_int_id_estadoTipoDocumento == 0) return respuesta.fallo + "|No existe el estado NUE de " + p_enu_tipo;
            object t_obj_validado = p_obj_documento;
            string t_str_error = new Miscelanea().f_str_validarJSONObjeto(new JObject(), p_str_tabla, ref t_obj_validado);
            if (t_str_error != "") return t_str_error;

            List<int> t_lst_contactos = new List<int>();
            foreach (string t_str_contacto in (p_str_contactos ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()))
            {
                int t_int_contacto;
                if (!int.TryParse(t_str_contacto, out t_int_contacto) || new ter_contacto(t_int_contacto, idUsuarioActual).a_int_id == 0)
                    return respuesta.fallo + "|No existe el contacto " + t_str_contacto;
                t_lst_contactos.Add(t_int_contacto);
            }

            doc_documento t_obj_origen = new doc_documento(p_obj_documento.a_int_id_documento, idUsuarioActual);
            if (p_obj_documento.a_int_id_documento != 0 && t_obj_origen.a_int_id == 0) return respuesta.fallo + "|No existe el documento origen " + p_obj_documento.a_int_id_documento;
            if (tablaBase.f_dtt_consultar("view_doc_flujoDocumento", "active = 1 and id_subtipoDocumento_origen = @p0 and id_estadoTipoDocumento_origen = @p1 and id_subtipoDocumento_destino = @p2", "id", "top 1 id", eid,
                t_obj_origen.a_int_id_subtipoDocumento, t_obj_origen.a_int_id_estadoTipoDocumento, p_obj_documento.a_int_id_subtipoDocumento).Rows.Count == 0)
                return respuesta.fallo + "|error_flujoDocumento";

            t_str_error = p_obj_documento.f_strInsertar(uid, eid);
            if (t_str_error == "") t_str_error = f_str_accionesAlCrearDocumento(p_obj_documento.a_int_id, p_obj_documento.a_int_documento_numero);
            foreach (int t_int_contacto in t_lst_contactos)
                if (t_str_error == "") t_str_error = new doc_documento_contacto(idUsuarioActual) { a_int_id_documento = p_obj_documento.a_int_id, a_int_id_contacto = t_int_contacto }.f_strInsertar(uid, eid);
            if (t_str_error == "" && p_job_detalles != null) t_str_error = f_str_agregarDetallesDocumento(p_obj_documento.a_int_id, p_job_detalles);
            return t_str_error == "" ? respuesta.ok + "|" + p_obj_documento.a_int_id : respuesta.fallo + "|" + t_str_error;
        }
    }
}
