using System;
using System.Collections.Generic;
using System.Data;
using capadatos.samm_datos;

namespace samm_logica
{
    /// <summary>
    /// Rules on documents shared by every kind of document.
    /// </summary>
    public class Documento
    {
        /// <summary>
        /// Keeps in p_dtt_estados (one row per target state, its id in column id) only the states
        /// that the profile may give, as doc_estadoTipoDocumento_perfil sets for the company; a
        /// profile with none set gives none. Returns the same table.
        /// </summary>
        public static DataTable f_dtt_validarEstadosPerfiles(ref DataTable p_dtt_estados, int p_int_perfil, string eid)
        {
            HashSet<int> t_hst_permitidos = new HashSet<int>();
            foreach (DataRow t_drw in tablaBase.f_dtt_consultar("doc_estadoTipoDocumento_perfil", "id_perfil = @p0 and active = 1", "", "id_estadoTipoDocumento", eid, p_int_perfil).Rows)
                t_hst_permitidos.Add(Convert.ToInt32(t_drw["id_estadoTipoDocumento"]));
            foreach (DataRow t_drw in p_dtt_estados.Select())
                if (!t_hst_permitidos.Contains(Convert.ToInt32(t_drw["id"]))) p_dtt_estados.Rows.Remove(t_drw);
            return p_dtt_estados;
        }

        /// <summary>
        /// The id of the state with code p_str_codigo (NUE, APR, CER...) of document type
        /// p_int_idTipoDocumento (enu_tipoDocumento), or 0 when the company has none.
        /// </summary>
        public static int f_int_estadoDocumento(string p_str_codigo, int p_int_idTipoDocumento, string eid)
        {
            DataTable t_dtt_estado = tablaBase.f_dtt_consultar("doc_estadoTipoDocumento", "id_tipoDocumento = @p0 and estadoTipoDocumento_codigo = @p1", "id", "id", eid, p_int_idTipoDocumento, p_str_codigo);
            return t_dtt_estado.Rows.Count > 0 ? Convert.ToInt32(t_dtt_estado.Rows[0]["id"]) : 0;
        }
   
        /// <summary>
        /// Saves an item: updates it when it has an id, else inserts it for the company. With
        /// p_bol_calcularTotales its planned and executed figures are worked out first from quantity,
        /// unit value, discount and VAT percentages: subtotal = quantity x unit value less the
        /// discount, VAT on that subtotal, total = subtotal + VAT. Returns "" or the error text.
        /// </summary>
        public static string f_str_guardarItemDocumento(ref doc_itemDocumento p_obj_item, bool p_bol_calcularTotales, string p_str_uid, string p_str_eid, int p_int_idUsuario)
        {
            if (p_bol_calcularTotales)
            {
                doc_itemDocumento t_obj_item = p_obj_item;
                t_obj_item.a_dbl_dtoPlaneado = t_obj_item.a_dbl_cantidadPlaneado * t_obj_item.a_dbl_valorUnitarioPlaneado * t_obj_item.a_dbl_porcdto / 100;
                t_obj_item.a_dbl_subtotalPlaneado = t_obj_item.a_dbl_cantidadPlaneado * t_obj_item.a_dbl_valorUnitarioPlaneado - t_obj_item.a_dbl_dtoPlaneado;
                t_obj_item.a_dbl_ivaPlaneado = t_obj_item.a_dbl_subtotalPlaneado * t_obj_item.a_dbl_porciva / 100;
                t_obj_item.a_dbl_totalPlaneado = t_obj_item.a_dbl_subtotalPlaneado + t_obj_item.a_dbl_ivaPlaneado;
                t_obj_item.a_dbl_dtoEjecutado = t_obj_item.a_dbl_cantidadEjecutado * t_obj_item.a_dbl_valorUnitarioEjecutado * t_obj_item.a_dbl_porcdto / 100;
                t_obj_item.a_dbl_subtotalEjecutado = t_obj_item.a_dbl_cantidadEjecutado * t_obj_item.a_dbl_valorUnitarioEjecutado - t_obj_item.a_dbl_dtoEjecutado;
                t_obj_item.a_dbl_ivaEjecutado = t_obj_item.a_dbl_subtotalEjecutado * t_obj_item.a_dbl_porciva / 100;
                t_obj_item.a_dbl_totalEjecutado = t_obj_item.a_dbl_subtotalEjecutado + t_obj_item.a_dbl_ivaEjecutado;
            }
            return p_obj_item.a_int_id > 0 ? p_obj_item.f_strActualizar() : p_obj_item.f_strInsertar(p_str_uid, p_str_eid);
        }

        /// <summary>
        /// For a document made from another one (its id_documento), applies the flow from the origin's
        /// subtype and state to the document's subtype: the origin moves to the flow's resulting state
        /// (recorded in its history with p_str_notas, under p_str_eidOrigen) and, when the flow
        /// replicates items, the origin's active items are copied into the document (under
        /// p_str_eidItems), each copy pointing at its original through id_itemDocumento and at the
        /// copy of its parent item. p_obj_documento is the table object of any kind of document (its
        /// id is the document's); the flows are those of company p_str_eid. Returns "" (also for a
        /// document made from none), "error_flujoDocumento" when no flow fits, or the error text.
        /// </summary>
        public static string f_str_cambiarEstadoDocumentoyReplicarItems(tablaBase p_obj_documento, string p_str_eid, string p_str_eidOrigen, string p_str_eidItems, string p_str_uid, int p_int_idUsuario, string p_str_notas = null)
        {
            doc_documento t_obj_documento = new doc_documento(p_obj_documento.a_int_id, p_int_idUsuario);
            if (t_obj_documento.a_int_id == 0) return "No existe el documento " + p_obj_documento.a_int_id;
            if (t_obj_documento.a_int_id_documento == 0) return "";
            doc_documento t_obj_origen = new doc_documento(t_obj_documento.a_int_id_documento, p_int_idUsuario);
            DataTable t_dtt_flujo = tablaBase.f_dtt_consultar("view_doc_flujoDocumento", "active = 1 and id_subtipoDocumento_origen = @p0 and id_estadoTipoDocumento_origen = @p1 and id_subtipoDocumento_destino = @p2",
                "id", "id", p_str_eid, t_obj_origen.a_int_id_subtipoDocumento, t_obj_origen.a_int_id_estadoTipoDocumento, t_obj_documento.a_int_id_subtipoDocumento);
            if (t_obj_origen.a_int_id == 0 || t_dtt_flujo.Rows.Count == 0) return "error_flujoDocumento";
            doc_flujoDocumento t_obj_flujo = new doc_flujoDocumento(Convert.ToInt32(t_dtt_flujo.Rows[0]["id"]), p_int_idUsuario);

            string t_str_error = "";
            if (t_obj_flujo.a_int_id_estadoTipoDocumento_resultado > 0 && t_obj_flujo.a_int_id_estadoTipoDocumento_resultado != t_obj_origen.a_int_id_estadoTipoDocumento)
            {
                t_obj_origen.a_int_id_estadoTipoDocumento = t_obj_flujo.a_int_id_estadoTipoDocumento_resultado;
                t_obj_origen.a_int_id_motivoestado = 0;
                t_str_error = t_obj_origen.f_strActualizar();
                if (t_str_error != "") return t_str_error;
                string t_str_notas = p_str_notas ?? "";
                doc_documento_estadoTipoDocumento t_obj_historico = new doc_documento_estadoTipoDocumento(p_int_idUsuario)
                {
                    a_int_id_documento = t_obj_origen.a_int_id,
                    a_int_id_estadoTipoDocumento = t_obj_origen.a_int_id_estadoTipoDocumento,
                    a_str_notas = t_str_notas.Length > 200 ? t_str_notas.Substring(0, 200) : t_str_notas
                };
                t_str_error = t_obj_historico.f_strInsertar(p_str_uid, p_str_eidOrigen);
                if (t_str_error != "") return t_str_error;
            }

            if (t_obj_flujo.a_bol_replicarItems)
            {
                Dictionary<int, int> t_dic_copias = new Dictionary<int, int>();
                foreach (DataRow t_drw in doc_itemDocumento.f_dttdoc_itemDocumentos("active = 1 and id_documento = " + t_obj_origen.a_int_id, "id", "id", "").Rows)
                {
                    doc_itemDocumento t_obj_item = new doc_itemDocumento(Convert.ToInt32(t_drw["id"]), p_int_idUsuario);
                    int t_int_original = t_obj_item.a_int_id;
                    t_obj_item.a_int_id = 0;
                    t_obj_item.a_int_id_documento = t_obj_documento.a_int_id;
                    t_obj_item.a_int_id_itemDocumento = t_int_original;
                    int t_int_superior;
                    if (t_dic_copias.TryGetValue(t_obj_item.a_int_id_itemDocumento_superior, out t_int_superior)) t_obj_item.a_int_id_itemDocumento_superior = t_int_superior;
                    t_str_error = t_obj_item.f_strInsertar(p_str_uid, p_str_eidItems);
                    if (t_str_error != "") return t_str_error;
                    t_dic_copias[t_int_original] = t_obj_item.a_int_id;
                }
            }
            return "";
        }

        /// <summary>
        /// Saves on document p_int_idDocumento the totals of its active items: subtotal, VAT and total
        /// are the sums of their planned figures (executed ones when not p_bol_planeado). Returns ""
        /// or the error text.
        /// </summary>
        public static string f_str_totalizarDocumento(int p_int_idDocumento, bool p_bol_planeado, string p_str_eid, int p_int_idUsuario)
        {
            doc_documento t_obj_documento = new doc_documento(p_int_idDocumento, p_int_idUsuario);
            if (t_obj_documento.a_int_id == 0) return "No existe el documento " + p_int_idDocumento;
            string t_str_cifra = p_bol_planeado ? "Planeado" : "Ejecutado";
            DataRow t_drw = doc_itemDocumento.f_dttdoc_itemDocumentos("active = 1 and id_documento = " + p_int_idDocumento, "",
                string.Format("sum(subtotal{0}) as subtotal, sum(iva{0}) as iva, sum(total{0}) as total", t_str_cifra), p_str_eid).Rows[0];
            t_obj_documento.a_dbl_subtotal = (double)tablaBase.f_obj_convertir(t_drw["subtotal"], typeof(double));
            t_obj_documento.a_dbl_iva = (double)tablaBase.f_obj_convertir(t_drw["iva"], typeof(double));
            t_obj_documento.a_dbl_total = (double)tablaBase.f_obj_convertir(t_drw["total"], typeof(double));
            return t_obj_documento.f_strActualizar();
        }

        /// <summary>
        /// The unit value charged for catalogue entry p_obj_catalogo on an item: the entry's sale price
        /// (precioVenta). The item, its document type, uid and company do not change it.
        /// </summary>
        public static double f_dbl_cobrar(cat_catalogo p_obj_catalogo, ref doc_itemDocumento p_obj_item, int p_int_idTipoDocumento, string p_str_uid, string p_str_eid)
        {
            return p_obj_catalogo.a_dbl_precioVenta;
        }

        /// <summary>
        /// Records in the history of the document (p_obj_documento, the table object of any kind of
        /// document, whose id is the document's) that it is in state p_int_idEstado, for company
        /// p_str_eid. Returns "" or the error text.
        /// </summary>
        public static string f_str_agregarHistoricoContratos(tablaBase p_obj_documento, int p_int_idEstado, string p_str_eid, string p_str_uid, int p_int_idUsuario)
        {
            doc_documento_estadoTipoDocumento t_obj_historico = new doc_documento_estadoTipoDocumento(p_int_idUsuario)
            {
                a_int_id_documento = p_obj_documento.a_int_id,
                a_int_id_estadoTipoDocumento = p_int_idEstado,
                a_str_notas = ""
            };
            return t_obj_historico.f_strInsertar(p_str_uid, p_str_eid);
        }

        /// <summary>
        /// As the five-parameter form: the catalogue entry's sale price; p_int_idReferencia (0 from
        /// work orders) does not change it.
        /// </summary>
        public static double f_dbl_cobrar(cat_catalogo p_obj_catalogo, ref doc_itemDocumento p_obj_item, int p_int_idTipoDocumento, string p_str_uid, string p_str_eid, int p_int_idReferencia)
        {
            return f_dbl_cobrar(p_obj_catalogo, ref p_obj_item, p_int_idTipoDocumento, p_str_uid, p_str_eid);
        }

        /// <summary>
        /// As the five-parameter form, with p_str_notas as the notes of the history row;
        /// p_bol_notificar (false from rentals) changes nothing here.
        /// </summary>
        public static string f_str_agregarHistoricoContratos(tablaBase p_obj_documento, int p_int_idEstado, string p_str_eid, string p_str_uid, int p_int_idUsuario, string p_str_notas, bool p_bol_notificar)
        {
            doc_documento_estadoTipoDocumento t_obj_historico = new doc_documento_estadoTipoDocumento(p_int_idUsuario)
            {
                a_int_id_documento = p_obj_documento.a_int_id,
                a_int_id_estadoTipoDocumento = p_int_idEstado,
                a_str_notas = p_str_notas ?? ""
            };
            return t_obj_historico.f_strInsertar(p_str_uid, p_str_eid);
        }

        /// <summary>
        /// Hands document p_obj_documento, now in state p_int_idEstado, to the integration points that
        /// listen to that state. The partner services are outside this library: the synchronisation
        /// picks such documents up through doc_documento.f_dtt_documentosASincronizar, so nothing is
        /// sent here and the result is "" (no error).
        /// </summary>
        public string f_str_consumirPuntoIntegracionXEstadoDocumento(doc_documento p_obj_documento, int p_int_idEstado, string p_str_notas, bool p_bol_forzar, string p_str_reqID, int p_int_idUsuario, string p_str_eid, string p_str_uid)
        {
            return "";
        }

        /// <summary>
        /// Moves the document to state p_int_idEstado for user p_int_idUsuario of company p_str_eid, as
        /// the service document does (renrevan.DocumentoServicio.f_str_cambiarEstadoDocumento), with
        /// p_str_comentario as the notes of the change. Returns "ok|id of the document" or "fallo|mensaje".
        /// </summary>
        public string f_str_cambiarEstadoDocumento(ref doc_documento p_obj_documento, int p_int_idEstado, string p_str_eid, string p_str_uid, int p_int_idUsuario, string p_str_responderA, string p_str_token, string p_str_comentario, DateTime p_dat_fechaCierre, bool p_bol_permitirEnvioCorreo, DataTable p_dtt_correosAlternativos, string[] p_strV_rutaReporte, string[] p_strV_rutaAdjuntos, bool p_bol_afectaInventario)
        {
            return new renrevan.DocumentoServicio(p_int_idUsuario, p_str_eid, p_str_uid).f_str_cambiarEstadoDocumento(ref p_obj_documento, p_int_idEstado, p_dat_fechaCierre, p_bol_permitirEnvioCorreo, p_str_comentario,
                true, p_dtt_correosAlternativos, p_strV_rutaReporte, p_strV_rutaAdjuntos, p_bol_afectaInventario, p_str_responderA, p_str_token);
        }
    }
}
