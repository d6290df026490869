/*
 * Creates quotation documents by two routes and offers read helpers for them. f_str_crearCOT takes
 * a JSON object, fills in a default state and currency, validates it into a
 * doc_documento_cotizacion, inserts it, adds details through the inherited
 * f_str_agregarDetallesDocumento and totalizes. The private DataSet route,
 * f_str_crearDocumentoCOT, maps the codes in the first row of the first table to ids with the
 * reflection lookup f_int_buscarValor and checks that a document flow exists. It then inserts,
 * adds items via f_str_detalleDocumento and attributes via f_str_crearAtributo, and totalizes. In
 * both routes an empty string from a step means success, and error texts are passed back as the
 * result.
 */
using System;
using System.Data;
using System.Linq;

namespace renrevan {
    class DocumentoCotizacion : DocumentoServicio, IDocumentoCotizacion {
       
        /// <summary>
        /// Tenant id from the constructor, used by the DataSet route and by f_int_buscarValor in
        /// place of the base class's eid.
        /// </summary>
        private string m_str_eid;
        /// <summary>
        /// Filled from the license returned by FabricaLicencia, not from the uid argument; it is
        /// the uid passed to inserts in the DataSet route and in f_str_detalleDocumento.
        /// </summary>
        private string m_str_uid;
        /// <summary>
        /// Copy of the current user id, used as the creating user for objects built in the DataSet
        /// route.
        /// </summary>
        private int m_int_idUsuario;
       

        public DocumentoCotizacion(int idUsuarioActual, string eid, string uid) : base(idUsuarioActual, eid, uid) {

            m_str_eid = eid;
            m_str_uid = FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false);
            m_int_idUsuario = idUsuarioActual;

        }

        #region "Consultas"
        public DataTable f_dtt_consultarCotizacion(string p_str_filtro, string p_str_orden, string p_str_campo, string p_str_eid) {
            return capadatos.samm_datos.doc_documento_cotizacion.f_dttdoc_documento_cotizaciones(p_str_filtro, p_str_orden, p_str_campo, p_str_eid);
        }
        #endregion

        #region "Códigos"
        /// <summary>
        /// Returns "ok|" on full success, otherwise the text of the first failing step. p_obj_cot
        /// is assigned from the validated object even when validation fails, and p_job_cot is
        /// changed in place when defaults are added.
        /// </summary>
        public string f_str_crearCOT(Newtonsoft.Json.Linq.JObject p_job_cot, out capadatos.samm_datos.doc_documento_cotizacion p_obj_cot) {
            string str = "";
            object obj = new capadatos.samm_datos.doc_documento_cotizacion(this.idUsuarioActual);
            Newtonsoft.Json.Linq.JToken token = "";
            // Missing workflow state defaults to the quotes' "NUE" state before validation, so a
            // JSON without it still passes as a new document.
            if (!p_job_cot.TryGetValue("id_estadoTipoDocumento", out token))
            {
                p_job_cot.Add("id_estadoTipoDocumento", samm_logica.Documento.f_int_estadoDocumento("NUE", (int)enu_tipoDocumento.cotizacion, eid));
            }
            if (!p_job_cot.TryGetValue("id_moneda", out token))
            {
                // Missing currency falls back to the gen_moneda row with id=1; Rows[0] throws if
                // that row does not exist.
                DataTable dtt_moneda = this.consultaBD.f_dtt_datosXtabla("gen_moneda", "id=1", "id", this.eid);
                p_job_cot.Add("id_moneda", dtt_moneda.Rows[0]["id"].ToString());
            }
            // Validation fills obj through ref; a non-empty result is an error text and skips
            // every later step.
            str = new Miscelanea().f_str_validarJSONObjeto(p_job_cot, "doc_documento.cotizacion", ref obj);

            p_obj_cot = (capadatos.samm_datos.doc_documento_cotizacion)obj;
            if (str == "") {
                capadatos.samm_datos.doc_subtipoDocumento obj_subtipoD = new capadatos.samm_datos.doc_subtipoDocumento(p_obj_cot.a_int_id_subtipoDocumento, this.idUsuarioActual);
                // A subtype id of 0 means the JSON gave none, so the subtype configured for
                // doc_documento.cotizacion is used; the prefix below must be read after this
                // choice.
                if (p_obj_cot.a_int_id_subtipoDocumento == 0) {
                    p_obj_cot.a_int_id_subtipoDocumento = f_obj_ObtenerSubtipoConfigurado("doc_documento.cotizacion").a_int_id;
                }
                p_obj_cot.a_str_prefijo = new capadatos.samm_datos.doc_subtipoDocumento(p_obj_cot.a_int_id_subtipoDocumento, this.idUsuarioActual).a_str_prefijo;

                str = p_obj_cot.f_strInsertar(uid, eid, null);
                if (str == "") {
                    str = this.f_str_agregarDetallesDocumento(p_obj_cot.a_int_id, p_job_cot);
                    // Totals are recalculated even when adding details returned an error, and the
                    // result of totalizing is not part of the returned string.
                    samm_logica.Documento.f_str_totalizarDocumento(p_obj_cot.a_int_id, true, eid, this.idUsuarioActual);
                    if (str == "") {
                        str = "ok|";
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Builds a quotation from p_dts_datosDoc, whose first table's first row holds header
        /// values as codes. prioridadDocumento and tercero_cliente are read without a column check,
        /// so that row must carry both or the DataRow indexer throws; the other columns are
        /// optional. Date parsing and lookups before the try block throw to the caller, while
        /// failures from the flow check onward come back as text.
        /// </summary>
        private string f_str_crearDocumentoCOT(DataSet p_dts_datosDoc) {
            string str = "";
            capadatos.samm_datos.doc_documento_cotizacion t_obj_cot = new capadatos.samm_datos.doc_documento_cotizacion(this.m_int_idUsuario);
            t_obj_cot.a_bol_active = true;
            DataRow dtr = p_dts_datosDoc.Tables[0].Rows[0];
            // If the subtipoDocumento column is missing, the subtype keeps the object's
            // constructed value; an empty value chooses subtype 2, otherwise the code is looked up
            // by prefijo, giving 0 when no row matches.
            if (dtr.Table.Columns.Contains("subtipoDocumento")) {
                if (dtr["subtipoDocumento"].ToString() != "") {
                    t_obj_cot.a_int_id_subtipoDocumento = this.f_int_buscarValor("prefijo", dtr["subtipoDocumento"].ToString(), "doc_subtipoDocumento");
                } else {
                    t_obj_cot.a_int_id_subtipoDocumento = 2;
                }
            }
            // The prefix is read from the subtype chosen above, so this must follow it.
            t_obj_cot.a_str_prefijo = new capadatos.samm_datos.doc_subtipoDocumento(t_obj_cot.a_int_id_subtipoDocumento, 1).a_str_prefijo;

            if (dtr["prioridadDocumento"].ToString() != "") {
                // The priority is matched by code among active rows with id_tipoDocumento 2;
                // quotes are doubled, so a code A'B becomes prioridadDocumento_codigo='A''B'. No
                // match leaves priority 0, which also skips the limit date below.
                DataTable dt = this.f_dtt_consultar("doc_prioridadDocumento", "id_tipoDocumento=" + 2.ToString() + " and active=1 and prioridadDocumento_codigo='" + dtr["prioridadDocumento"].ToString().Replace("'", "''") + "'", "id");
                if (dt.Rows.Count > 0) {
                    t_obj_cot.a_int_id_prioridadDocumento = Int32.Parse(dt.Rows[0]["id"].ToString());
                } else {
                    t_obj_cot.a_int_id_prioridadDocumento = 0;
                }
            } else {
                t_obj_cot.a_int_id_prioridadDocumento = 0;
            }
            if (dtr["tercero_cliente"].ToString() != "") {
                t_obj_cot.a_int_id_tercero_cliente = this.f_int_buscarValor("tercero_codigo", dtr["tercero_cliente"].ToString(), "ter_tercero");
            } else {
                t_obj_cot.a_int_id_tercero_cliente = this.f_int_clienteUsuarioAutenticado();
            }
            // A present but empty sucursal gives 0, while a missing column takes the client's
            // default branch, which is why the client is resolved first.
            if (dtr.Table.Columns.Contains("sucursal")) {
                t_obj_cot.a_int_id_sucursal = dtr["sucursal"].ToString() != "" ? this.f_int_buscarValor("sucursal_codigo", dtr["sucursal"].ToString(), "ter_sucursal") : 0;
            } else {
                t_obj_cot.a_int_id_sucursal = this.f_int_sucursalXDefecto(t_obj_cot.a_int_id_tercero_cliente);
            }

            // DateTime.Parse uses the current culture and throws on text it cannot read; this runs
            // before the try block, so the exception reaches the caller. Without the column the
            // document is dated now.
            if (dtr.Table.Columns.Contains("fecha")) {
                DateTime dat_fecha;
                dat_fecha = DateTime.Parse(dtr["fecha"].ToString());
                t_obj_cot.a_dat_fecha_fh = dat_fecha;
            } else {
                t_obj_cot.a_dat_fecha_fh = DateTime.Now;
            }
            if (dtr.Table.Columns.Contains("fechaSugerida")) {
                t_obj_cot.a_dat_fechaSugerida_fh = DateTime.Parse(dtr["fechaSugerida"].ToString());
            }

            t_obj_cot.a_dat_fechaCierre_ff = new DateTime(1900, 1, 1);

            if (dtr.Table.Columns.Contains("equipo")) {
                t_obj_cot.a_int_id_equipo = dtr["equipo"].ToString() != "" ? this.f_int_buscarValor("equipo_serial", dtr["equipo"].ToString(), "equ_equipo") : 0;
            } else {
                t_obj_cot.a_int_id_equipo = 0;
            }
            if (dtr.Table.Columns.Contains("documento")) {
                t_obj_cot.a_str_documento = dtr["documento"].ToString() != "" ? dtr["documento"].ToString() : "";
                t_obj_cot.a_str_documento_cotizacion = t_obj_cot.a_str_documento;
            } else {
                t_obj_cot.a_str_documento = "";
                t_obj_cot.a_str_documento_cotizacion = "";
            }
            if (dtr.Table.Columns.Contains("documento_codigo")) {
                t_obj_cot.a_str_documento_codigo = dtr["documento_codigo"].ToString() != "" ? dtr["documento_codigo"].ToString() : "";
            } else {
                t_obj_cot.a_str_documento_codigo = "";
            }

            if (dtr.Table.Columns.Contains("contacto")) {
                t_obj_cot.a_str_contacto = dtr["contacto"].ToString() != "" ? dtr["contacto"].ToString() : "";
            } else {
                t_obj_cot.a_str_contacto = "";
            }
            if (dtr.Table.Columns.Contains("cargo")) {
                t_obj_cot.a_str_cargo = dtr["cargo"].ToString() != "" ? dtr["cargo"].ToString() : "";
            } else {
                t_obj_cot.a_str_cargo = "";
            }
            if (dtr.Table.Columns.Contains("tercero_proveedor")) {
                t_obj_cot.a_int_id_tercero_proveedor = dtr["tercero_proveedor"].ToString() != "" ? this.f_int_buscarValor("tercero_codigo", dtr["tercero_proveedor"].ToString(), "ter_tercero") : 0;
            }
            // A missing moneda column defaults to id 1, but a present empty value gives 0.
            if (dtr.Table.Columns.Contains("moneda")) {
                t_obj_cot.a_int_id_moneda = dtr["moneda"].ToString() != "" ? this.f_int_buscarValor("moneda_codigo", dtr["moneda"].ToString(), "gen_moneda") : 0;
            } else {
                t_obj_cot.a_int_id_moneda = 1;
            }
            if (dtr.Table.Columns.Contains("contacto")) {
                t_obj_cot.a_str_contacto = dtr["contacto"].ToString() != "" ? dtr["contacto"].ToString() : "";
            }
            if (dtr.Table.Columns.Contains("cargo")) {
                t_obj_cot.a_str_cargo = dtr["cargo"].ToString() != "" ? dtr["cargo"].ToString() : "";
            }
            if (dtr.Table.Columns.Contains("telefono")) {
                t_obj_cot.a_str_telefono = dtr["telefono"].ToString() != "" ? dtr["telefono"].ToString() : "";
            }
            if (dtr.Table.Columns.Contains("email")) {
                t_obj_cot.a_str_email = dtr["email"].ToString() != "" ? dtr["email"].ToString() : "";
            }
            // The limit date is derived from the priority and the document date only when its year
            // is still 1900 and a priority was resolved; the non-short-circuit & evaluates both
            // sides.
            if (t_obj_cot.a_dat_fechaLimite_fh.Year == 1900 & t_obj_cot.a_int_id_prioridadDocumento > 0) {
                t_obj_cot.a_dat_fechaLimite_fh = this.f_dat_fechaLimite(t_obj_cot.a_int_id_prioridadDocumento, t_obj_cot.a_dat_fecha_fh, idUsuarioActual);
            }

            capadatos.samm_datos.doc_documento t_obj_cot_padre = null;

            if (dtr.Table.Columns.Contains("documento_padre")) {
                string str_docPadre = dtr["documento_padre"].ToString();
                long lng_numeroPadre;
                // documento_padre must look like PREFIX-NUMBER: for ABC-15 the query is
                // prefijo='ABC' AND documento_numero=15. Text without a dash, or whose second part
                // is not a number such as A-B-3, finds no parent and leaves a_int_id_documento
                // unchanged; only a missing column sets it to 0.
                if (str_docPadre.Contains("-") && long.TryParse(str_docPadre.Split('-')[1], out lng_numeroPadre)) {
                    string[] strV_docPadre = str_docPadre.Split('-');
                    DataTable dt = capadatos.samm_datos.doc_documento.f_dttdoc_documentos("prefijo='" + strV_docPadre[0].Replace("'", "''") + "' AND documento_numero=" + lng_numeroPadre.ToString() + "", "", "id", m_str_eid);
                    if (dt.Rows.Count > 0) {
                        t_obj_cot.a_int_id_documento = Int32.Parse(dt.Rows[0]["id"].ToString());
                        t_obj_cot_padre = new capadatos.samm_datos.doc_documento(t_obj_cot.a_int_id_documento, 0);
                    }
                }
            } else {
                t_obj_cot.a_int_id_documento = 0;
            }

            // The new document always starts in state "NUE" of the quotation document type.
            t_obj_cot.a_int_id_estadoTipoDocumento = samm_logica.Documento.f_int_estadoDocumento("NUE", (int)enu_tipoDocumento.cotizacion, m_str_eid);

            try {
                DataTable dttFlujoDocumento;
                // A matching doc_flujoDocumento row must exist before inserting. With a parent it
                // is keyed by the parent's subtype and current state to the new subtype; without
                // one, by origin subtype 0 and state 0.
                if (t_obj_cot_padre != null) {
                    dttFlujoDocumento = capadatos.samm_datos.doc_flujoDocumento.f_dttdoc_flujoDocumentos("id_subtipoDocumento_origen="
                        + t_obj_cot_padre.a_int_id_subtipoDocumento + " AND id_estadoTipoDocumento_origen="
                        + t_obj_cot_padre.a_int_id_estadoTipoDocumento + " AND id_subtipoDocumento_destino="
                        + t_obj_cot.a_int_id_subtipoDocumento, "", "id_estadoTipoDocumento_resultado,replicarItems", m_str_eid);
                } else {

                    dttFlujoDocumento = capadatos.samm_datos.doc_flujoDocumento.f_dttdoc_flujoDocumentos("id_subtipoDocumento_origen=0"
                     + " AND id_estadoTipoDocumento_origen=0"
                     + " AND id_subtipoDocumento_destino="
                     + t_obj_cot.a_int_id_subtipoDocumento, "", "id_estadoTipoDocumento_resultado,replicarItems", m_str_eid);

                }
                if (dttFlujoDocumento.Rows.Count == 0) {
                    // Returned before anything is written, so a missing flow creates no document.
                    return "error_flujoDocumento";
                }
                str = t_obj_cot.f_strInsertar(this.m_str_uid, this.m_str_eid);
                if (str == "") {
                    samm_logica.Documento.f_str_agregarHistoricoContratos(t_obj_cot, t_obj_cot.a_int_id_estadoTipoDocumento, this.m_str_eid, this.m_str_uid, this.m_int_idUsuario);
                    // With a parent, its state changes and its items are replicated; str takes
                    // this call's result, and the later steps append to it.
                    if (t_obj_cot_padre != null) {
                        str = samm_logica.Documento.f_str_cambiarEstadoDocumentoyReplicarItems(t_obj_cot, this.m_str_eid, this.m_str_eid, this.m_str_eid, this.m_str_uid, this.m_int_idUsuario);
                    }
                    // The doc_itemDocumento and doc_documentoAtributo tables are optional; their
                    // error texts are appended, and so is the totalizing result.
                    if (p_dts_datosDoc.Tables.Contains("doc_itemDocumento")) {
                        capadatos.samm_datos.doc_documento t_obj_doc = new capadatos.samm_datos.doc_documento(t_obj_cot.a_int_id, this.m_int_idUsuario);
                        str += this.f_str_detalleDocumento(p_dts_datosDoc.Tables["doc_itemDocumento"], ref t_obj_doc);
                    }
                    if (p_dts_datosDoc.Tables.Contains("doc_documentoAtributo")) {
                        str += this.f_str_crearAtributo(t_obj_cot.a_int_id, p_dts_datosDoc.Tables["doc_documentoAtributo"]);
                    }
                    str += samm_logica.Documento.f_str_totalizarDocumento(t_obj_cot.a_int_id, true, this.m_str_eid, this.m_int_idUsuario);

                    // On success the document is re-read by id for its stored prefix and number,
                    // giving for example OK|ABC-15|42; this uses uppercase OK, unlike the ok| of
                    // f_str_crearCOT. Any failure text here is produced after the header row
                    // already exists.
                    if (str == "") {
                        capadatos.samm_datos.doc_documento t_obj_doc_temp = new capadatos.samm_datos.doc_documento(t_obj_cot.a_int_id, this.m_int_idUsuario);
                        str = "OK|" + t_obj_doc_temp.a_str_prefijo + "-" + t_obj_doc_temp.a_int_documento_numero.ToString() + "|" + t_obj_doc_temp.a_int_id.ToString();
                    } else {
                        str = "No se inserto detalle: " + str;
                    }
                }
            } catch (Exception ex) {
                // Exceptions from the flow check onward, including number parsing in the items,
                // become an error text instead of propagating.
                str = "No se inserto documento y detalle: " + ex.Message;
            }

            return str;
        }

        /// <summary>
        /// Adds one doc_itemDocumento per row of p_dtt to t_obj_documento and returns the insert
        /// messages joined together, empty on full success. A row whose catalogo column is missing,
        /// empty or unmatched resolves to catalog 0 and is skipped without an error. Numbers use
        /// double.Parse in the current culture and throw on bad text.
        /// </summary>
        public string f_str_detalleDocumento(DataTable p_dtt, ref capadatos.samm_datos.doc_documento t_obj_documento) {

            capadatos.samm_datos.doc_itemDocumento tobj_item;
            string str = "";
            foreach (DataRow drw in p_dtt.Rows) {
                tobj_item = new capadatos.samm_datos.doc_itemDocumento(this.m_int_idUsuario);
                tobj_item.a_int_id_documento = t_obj_documento.a_int_id;
                if (drw.Table.Columns.Contains("catalogo")) {
                    tobj_item.a_int_id_catalogo = drw["catalogo"].ToString() != "" ? this.f_int_buscarValor("codigoInventario", drw["catalogo"].ToString(), "cat_catalogo") : 0;
                    // The catalog name is the default item text; a non-empty itemDocumento column
                    // below overrides it.
                    tobj_item.a_str_itemDocumento = new capadatos.samm_datos.cat_catalogo(tobj_item.a_int_id_catalogo, 0).a_str_catalogo;
                } else {
                    tobj_item.a_int_id_catalogo = 0;
                }
                if (tobj_item.a_int_id_catalogo != 0) {
                    if (drw.Table.Columns.Contains("itemDocumento")) {
                        if (drw["itemDocumento"].ToString() != "") {
                            tobj_item.a_str_itemDocumento = drw["itemDocumento"].ToString();
                        }
                    }
                    if (drw.Table.Columns.Contains("itemDocumento_codigo")) {
                        tobj_item.a_str_itemDocumento_codigo = drw["itemDocumento_codigo"].ToString() != "" ? drw["itemDocumento_codigo"].ToString() : "";
                    } else {
                        tobj_item.a_str_itemDocumento_codigo = "";
                    }
                    if (drw.Table.Columns.Contains("documento_codigo")) {
                        // A documento_codigo column naming another document re-points the item to
                        // it (0 if not found); an empty one or this document's own code keeps it here.
                        tobj_item.a_int_id_documento = drw["documento_codigo"].ToString() != "" && drw["documento_codigo"].ToString() != t_obj_documento.a_str_documento_codigo ? this.f_int_buscarValor("documento_codigo", drw["documento_codigo"].ToString(), "doc_documento") : t_obj_documento.a_int_id;
                    }
                    if (drw.Table.Columns.Contains("bodega")) {
                        tobj_item.a_int_id_bodega = drw["bodega"].ToString() != "" ? this.f_int_buscarValor("bodega_codigo", drw["bodega"].ToString(), "gen_bodega") : 0;
                    } else {
                        tobj_item.a_int_id_bodega = 0;
                    }
                    if (drw.Table.Columns.Contains("centroCosto")) {
                        tobj_item.a_int_id_centroCosto = drw["centroCosto"].ToString() != "" ? this.f_int_buscarValor("centroCosto_codigo", drw["centroCosto"].ToString(), "doc_centroCosto") : 0;
                    } else {
                        tobj_item.a_int_id_centroCosto = 0;
                    }
                    if (drw.Table.Columns.Contains("cantidad")) {
                        tobj_item.a_dbl_cantidadPlaneado = drw["cantidad"].ToString() != "" ? double.Parse(drw["cantidad"].ToString()) : 0;
                    } else {
                        tobj_item.a_dbl_cantidadPlaneado = 0;
                    }
                    capadatos.samm_datos.cat_catalogo tobj_catalogo = new capadatos.samm_datos.cat_catalogo(tobj_item.a_int_id_catalogo, 0);
                    if (drw.Table.Columns.Contains("valorUnitario")) {
                        tobj_item.a_dbl_valorUnitarioPlaneado = drw["valorUnitario"].ToString() != "" ? double.Parse(drw["valorUnitario"].ToString()) : 0;
                    } else {
                        // Without a valorUnitario column, only document types marked esSalida get
                        // a price from f_dbl_cobrar; others keep the item's constructed value.
                        int int_idTipoDoc = t_obj_documento.a_int_id_tipodocumento();
                        if (new capadatos.samm_datos.doc_tipoDocumento(int_idTipoDoc, 0).a_bol_esSalida) {
                            tobj_item.a_dbl_valorUnitarioPlaneado = samm_logica.Documento.f_dbl_cobrar(tobj_catalogo, ref tobj_item, int_idTipoDoc, this.m_str_uid, this.m_str_eid);
                        }
                    }
                    if (drw.Table.Columns.Contains("descuento")) {
                        tobj_item.a_dbl_porcdto = drw["descuento"].ToString() != "" ? double.Parse(drw["descuento"].ToString()) : 0;
                    } else {
                        tobj_item.a_dbl_porcdto = 0;
                    }
                    if (drw.Table.Columns.Contains("subTotal")) {
                        tobj_item.a_dbl_subtotalPlaneado = drw["subTotal"].ToString() != "" ? double.Parse(drw["subTotal"].ToString()) : 0;
                    } else {
                        // Subtotal is quantity times unit price less the discount percent: 3 units
                        // at 100 with descuento 10 gives 300 - 30 = 270.
                        tobj_item.a_dbl_subtotalPlaneado = tobj_item.a_dbl_cantidadPlaneado * tobj_item.a_dbl_valorUnitarioPlaneado;
                        tobj_item.a_dbl_subtotalPlaneado -= (tobj_item.a_dbl_subtotalPlaneado * tobj_item.a_dbl_porcdto) / 100;
                    }
                    if (drw.Table.Columns.Contains("iva")) {
                        tobj_item.a_dbl_porciva = drw["iva"].ToString() != "" ? double.Parse(drw["iva"].ToString()) : 0;
                    } else {
                        tobj_item.a_dbl_porciva = new capadatos.samm_datos.gen_impuesto(tobj_catalogo.a_int_id_impuesto, 0).a_dbl_valor;
                    }
                    if (drw.Table.Columns.Contains("ivaPlaneado")) {
                        tobj_item.a_dbl_ivaPlaneado = drw["ivaPlaneado"].ToString() != "" ? double.Parse(drw["ivaPlaneado"].ToString()) : 0;
                    } else {
                        // Continuing the example with iva 19, IVA is 270 * 19 / 100 = 51.3 and the
                        // total below becomes 321.3. Given subtotal, IVA or total columns are
                        // taken as they are and not checked against each other.
                        tobj_item.a_dbl_ivaPlaneado = tobj_item.a_dbl_subtotalPlaneado * tobj_item.a_dbl_porciva / 100;
                    }
                    if (drw.Table.Columns.Contains("total")) {
                        tobj_item.a_dbl_totalPlaneado = drw["total"].ToString() != "" ? double.Parse(drw["total"].ToString()) : 0;
                    } else {
                        tobj_item.a_dbl_totalPlaneado = tobj_item.a_dbl_subtotalPlaneado + tobj_item.a_dbl_ivaPlaneado;
                    }
                    if (drw.Table.Columns.Contains("detalle")) {
                        tobj_item.a_str_detalle = drw["detalle"].ToString() != "" ? drw["detalle"].ToString() : "";
                    }
                    // Insert errors are concatenated and the loop goes on, so a failing row does
                    // not stop the others.
                    str += tobj_item.f_strInsertar(this.m_str_uid, this.m_str_eid);
                }
            }
            return str;
        }
        /// <summary>
        /// Inserts one doc_documentoAtributo per row, linked to p_int_idDocumento; the
        /// documentoAtributo and id_atributo columns are read without a check and must exist. Codes
        /// resolve to ids, 0 when empty or unmatched. Each insert uses the uid and eid of
        /// seg_usuario 1 rather than this instance's, and the messages are joined.
        /// </summary>
        private string f_str_crearAtributo(int p_int_idDocumento, DataTable p_dtt_tablaAtributos) {
            string str = "";
            capadatos.samm_datos.doc_documentoAtributo t_obj_atributo;
            capadatos.samm_datos.seg_usuario t_obj_usuario = new capadatos.samm_datos.seg_usuario(1);
            foreach (DataRow dtw in p_dtt_tablaAtributos.Rows) {
                t_obj_atributo = new capadatos.samm_datos.doc_documentoAtributo(this.m_int_idUsuario);
                t_obj_atributo.a_str_documentoAtributo = dtw["documentoAtributo"].ToString();
                t_obj_atributo.a_int_id_documento = p_int_idDocumento;
                t_obj_atributo.a_int_id_atributo = dtw["id_atributo"].ToString() != "" ? f_int_buscarValor("atributo_codigo", dtw["id_atributo"].ToString(), "cat_atributo") : 0;
                if (p_dtt_tablaAtributos.Columns.Contains("id_opcionAtributo")) {
                    t_obj_atributo.a_int_id_opcionAtributo = dtw["id_opcionAtributo"].ToString() != "" ? f_int_buscarValor("opcionAtributo_codigo", dtw["id_opcionAtributo"].ToString(), "equ_opcionAtributo") : 0;
                }
                if (p_dtt_tablaAtributos.Columns.Contains("documentoAtributo_codigo")) {
                    t_obj_atributo.a_str_documentoAtributo_codigo = dtw["documentoAtributo_codigo"].ToString();
                }
                str += t_obj_atributo.f_strInsertar(t_obj_usuario.f_str_getUid(), t_obj_usuario.f_str_getEid());
            }
            return str;
        }
        /// <summary>
        /// Finds the id of the row whose p_str_campoBusqueda equals the given text, by reflection
        /// on the data assembly. The table doc_subtipoDocumento maps to type
        /// capadatos.samm_datos.doc_subtipoDocumento (dots become underscores) and to its static
        /// method named f_dtt plus Miscelanea.f_str_plural of the table, called with the filter, an
        /// empty order, field id and m_str_eid. An unknown type or no rows gives 0; with several
        /// rows the first id is used.
        /// </summary>
        private int f_int_buscarValor(string p_str_campoBusqueda, string p_str_valorCampoBusqueda, string p_str_tabla) {
            int int_id = 0;
            System.Type t_type;
            t_type = System.Reflection.Assembly.GetAssembly(typeof(capadatos.samm_datos.cat_atributo)).GetType("capadatos.samm_datos." + p_str_tabla.Replace(".", "_"));
            if (t_type != null) {

                System.Reflection.MethodInfo method1 = t_type.GetMethod("f_dtt" + Miscelanea.f_str_plural(p_str_tabla.Replace(".", "_")));
                // Single quotes in the value are doubled before it goes into the filter text.
                object[] parameters1 = { p_str_campoBusqueda + "='" + p_str_valorCampoBusqueda.Replace("'", "''") + "'", "", "id", this.m_str_eid };

                try {
                    DataTable dt = (DataTable)method1.Invoke(null, parameters1);

                    if (dt != null) {
                        if (dt.Rows.Count == 1) {
                            int_id = int.Parse(dt.Rows[0]["id"].ToString());
                        } else if (dt.Rows.Count > 1) {
                            int_id = int.Parse(dt.Rows[0]["id"].ToString());
                        }
                    }
                } catch (Exception ex) {
                    // Any failure is rethrown as a plain Exception whose text is this method's
                    // name plus the caught message; for a failure inside the query that is the
                    // TargetInvocationException message.
                    throw new Exception("f_int_buscarValor: " + ex.Message);
                }

            }
            return int_id;
        }
        /// <summary>
        /// Same reflection lookup as f_int_buscarValor, but it returns the whole table with
        /// p_str_campos as the field list, or null when no type matches. It passes an empty tenant
        /// string and does not wrap exceptions.
        /// </summary>
        private DataTable f_dtt_consultar(string p_str_tabla, string p_str_filtro, string p_str_campos) {
            System.Type t_type;
            t_type = System.Reflection.Assembly.GetAssembly(typeof(capadatos.samm_datos.cat_pruebaCheckList_atributo)).GetType("capadatos.samm_datos." + p_str_tabla.Replace(".", "_"));
            DataTable dt_consulta = null;
            if (t_type != null) {

                System.Reflection.MethodInfo method1 = t_type.GetMethod("f_dtt" + Miscelanea.f_str_plural(p_str_tabla.Replace(".", "_")));
                object[] parameters1 = { p_str_filtro, "", p_str_campos, "" };

                dt_consulta = (DataTable)method1.Invoke(null, parameters1);

            }
            return dt_consulta;
        }
        #endregion

        #region "Subtipo"
        /// <summary>
        /// Returns subtype attribute rows for the given filter and fields, with no order and an
        /// empty tenant string.
        /// </summary>
        public DataTable f_dtt_obtenerAtributosCOT(string p_str_filtro, string p_str_campos) {
            return capadatos.samm_datos.doc_subtipoDocumento_atributo.f_dttdoc_subtipoDocumento_atributos(p_str_filtro, "", p_str_campos, "");
        }
        #endregion

    }
}
