/*
 * Creates rental documents and their item and attribute rows, either from a JSON object or from a
 * DataSet whose first table holds the header row. f_str_crearAlquiler validates the JSON into a
 * rental object, fills subtype and prefix, inserts it and hands the JSON to the base class for
 * details. The DataSet path, f_str_crearDocumentoAlquiler, resolves codes to ids through
 * f_int_buscarValor, checks that a document flow exists, inserts the header and history, then
 * items, attributes and totals in that order. Lookups reach data-layer classes by reflection,
 * building type and method names from table names. Results are strings: empty or "ok|"/"OK|…" on
 * success, error text otherwise.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Reflection;

namespace renrevan
{
    /// <summary>
    /// Rental-specific document logic layered on DocumentoServicio; the private fields keep their
    /// own copies of the tenant id, a uid and the user id for the DataSet-based path.
    /// </summary>
    class DocumentoAlquiler : DocumentoServicio, IDocumentoAlquiler
    {
        /// <summary>
        /// Tenant id passed to lookups, inserts and state queries in the DataSet path.
        /// </summary>
        private string m_str_eid;
        /// <summary>
        /// Holds the value returned by the licence factory, not the uid constructor argument; used
        /// when inserting headers, items and history.
        /// </summary>
        private string m_str_uid;
        private int m_int_idUsuario;

        public DocumentoAlquiler(int idUsuarioActual, string eid, string uid) : base(idUsuarioActual, eid, uid)
        {
            this.m_str_eid = eid;
            // The argument false is passed straight to f_str_obtenerLicencia; the uid parameter
            // still reaches the base constructor.
            this.m_str_uid = FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false);
            m_int_idUsuario = idUsuarioActual;
        }

        /// <summary>
        /// Thin pass-through to the data layer; filter, order and field list are forwarded
        /// unchanged together with the tenant id given by the caller.
        /// </summary>
        public DataTable f_dtt_consultarAlquiler(string p_str_filtro, string p_str_orden, string p_str_campo, string p_str_eid)
        {
            return capadatos.samm_datos.doc_documento_alquiler.f_dttdoc_documento_alquileres(p_str_filtro, p_str_orden, p_str_campo, p_str_eid);
        }

        /// <summary>
        /// Returns "ok|" on full success, otherwise the first non-empty error from validation,
        /// insert or details; p_obj_alq is assigned right after validation even when it fails, so
        /// callers may see a partly filled object.
        /// </summary>
        public string f_str_crearAlquiler(JObject p_job_alq, out capadatos.samm_datos.doc_documento_alquiler p_obj_alq)
        {
            string l_str_error = "";
            object l_obj_alq = new capadatos.samm_datos.doc_documento_alquiler(idUsuarioActual);

            // Only serves as the out target of TryGetValue; its initial value is never read.
            JToken jselec = "";
            // A missing state is defaulted to the "NUE" state of the rental document type for this
            // tenant, and the JSON object itself is modified, so the caller sees the added key.
            if (p_job_alq.TryGetValue("id_estadoTipoDocumento", out jselec) == false)
            {
                p_job_alq.Add("id_estadoTipoDocumento", samm_logica.Documento.f_int_estadoDocumento("NUE", (int)enu_tipoDocumento.alquiler, eid));
            }

            Miscelanea miscelanea = new Miscelanea();
            // Validation fills l_obj_alq by ref from the JSON using the "doc_documento.alquiler"
            // schema name; an empty string means the object is usable.
            l_str_error = miscelanea.f_str_validarJSONObjeto(p_job_alq, "doc_documento.alquiler", ref l_obj_alq);
            p_obj_alq = (capadatos.samm_datos.doc_documento_alquiler)l_obj_alq;
            if (l_str_error == "")
            {
                // Subtype 0 means the JSON did not supply one, so the subtype configured for
                // rentals is used instead.
                if (p_obj_alq.a_int_id_subtipoDocumento == 0)
                {
                    p_obj_alq.a_int_id_subtipoDocumento = f_obj_ObtenerSubtipoConfigurado("doc_documento.alquiler").a_int_id;
                }
                // The prefix is always taken from the subtype record, overriding any prefix
                // present in the JSON.
                p_obj_alq.a_str_prefijo = new capadatos.samm_datos.doc_subtipoDocumento(p_obj_alq.a_int_id_subtipoDocumento, idUsuarioActual).a_str_prefijo;

                // Details are added only after the header insert succeeds, because they need the
                // new a_int_id.
                l_str_error = p_obj_alq.f_strInsertar(uid, eid);
                if (l_str_error == "")
                {
                    l_str_error = f_str_agregarDetallesDocumento(p_obj_alq.a_int_id, p_job_alq);
                    if (l_str_error == "")
                    {
                        l_str_error = "ok|";
                    }
                }
            }
            return l_str_error;
        }

        /// <summary>
        /// Builds a rental document from a DataSet: Tables[0].Rows[0] is the header, optional
        /// tables "doc_itemDocumento" and "doc_documentoAtributo" give items and attributes.
        /// Returns "OK|prefix-number|id", "error_flujoDocumento", or an error text.
        /// </summary>
        private string f_str_crearDocumentoAlquiler(DataSet p_dts_datosDoc)
        {
            capadatos.samm_datos.doc_documento_alquiler obj_docu = new capadatos.samm_datos.doc_documento_alquiler(m_int_idUsuario);
            obj_docu.a_bol_active = true; //Indica que el documento esta activo.
            string l_str_error = "";
            //----------------Prefijo --------------
            DataRow l_drw_documento = p_dts_datosDoc.Tables[0].Rows[0];
            // The subtype column is optional; a non-empty value is a prefix code looked up in
            // doc_subtipoDocumento, and an empty one falls back to the fixed rental subtype.
            if (l_drw_documento.Table.Columns.Contains("subtipoDocumento"))
            {
                if (l_drw_documento["subtipoDocumento"].ToString() != "")
                {
                    obj_docu.a_int_id_subtipoDocumento = f_int_buscarValor("prefijo", l_drw_documento["subtipoDocumento"].ToString(), "doc_subtipoDocumento");
                }
                else
                {
                    obj_docu.a_int_id_subtipoDocumento = (int)enu_subtipoDocumento.alquiler; //Este dato va a nivel de tabla.
                }
                if (l_str_error != "")
                {
                    return l_str_error;
                }
            }
            //prefijo
            obj_docu.a_str_prefijo = new capadatos.samm_datos.doc_subtipoDocumento(obj_docu.a_int_id_subtipoDocumento, 1).a_str_prefijo;
            //----------------Prioridad--------------
            if (l_drw_documento["prioridadDocumento"].ToString() != "")
            {
                // Priority codes are matched only among active priorities of the rental type;
                // single quotes are doubled so the code stays inside the SQL literal. No match
                // leaves priority 0, which also skips the limit-date calculation below.
                DataTable l_dtt_priodidad = f_dtt_consultar("doc_prioridadDocumento", "id_tipoDocumento=" + ((int)enu_tipoDocumento.alquiler).ToString() + " and active=1 and prioridadDocumento_codigo='" + l_drw_documento["prioridadDocumento"].ToString().Replace("'", "''") + "'", "id");
                if (l_dtt_priodidad.Rows.Count > 0)
                {
                    obj_docu.a_int_id_prioridadDocumento = Int32.Parse(l_dtt_priodidad.Rows[0]["id"].ToString());
                }
                else
                {
                    obj_docu.a_int_id_prioridadDocumento = 0;
                }
            }
            else
            {
                obj_docu.a_int_id_prioridadDocumento = 0;
            }
            //---------------tercero cliente
            if (l_drw_documento["tercero_cliente"].ToString() != "")
            {
                // When no client code is given, the client linked to the authenticated user is
                // used.
                obj_docu.a_int_id_tercero_cliente = f_int_buscarValor("tercero_codigo", l_drw_documento["tercero_cliente"].ToString(), "ter_tercero");
            }
            else
            {
                obj_docu.a_int_id_tercero_cliente = f_int_clienteUsuarioAutenticado();
            }
            //------------ Fecha --------------
            if (l_drw_documento.Table.Columns.Contains("fecha"))
            {
                // DateTime.Parse throws on an unparseable value; this happens before the try
                // block, so the exception leaves the method.
                obj_docu.a_dat_fecha_fh = DateTime.Parse(l_drw_documento["fecha"].ToString());
            }
            else
            {
                obj_docu.a_dat_fecha_fh = System.DateTime.Now;
            }
            //------------ Fecha  sugerida--------------
            if (l_drw_documento.Table.Columns.Contains("fechaSugerida"))
            {
                obj_docu.a_dat_fechaSugerida_fh = DateTime.Parse(l_drw_documento["fechaSugerida"].ToString());
            }
            //------------Fecha Cierre ----------------aun no cierra.
            obj_docu.a_dat_fechaCierre_ff = new DateTime(1900, 1, 1);

            //------------ Documento--------------
            if (l_drw_documento.Table.Columns.Contains("documento"))
            {
                obj_docu.a_str_documento = l_drw_documento["documento"].ToString() != "" ? l_drw_documento["documento"].ToString() : "";
                obj_docu.a_str_documento_alquiler = obj_docu.a_str_documento;
            }
            else
            {
                obj_docu.a_str_documento = "";
                obj_docu.a_str_documento_alquiler = "";
            }
            //------------ Documento COdigo--------------
            if (l_drw_documento.Table.Columns.Contains("documento_codigo"))
            {
                obj_docu.a_str_documento_codigo = l_drw_documento["documento_codigo"].ToString() != "" ? l_drw_documento["documento_codigo"].ToString() : "";
            }
            else
            {
                obj_docu.a_str_documento_codigo = "";
            }
            //------------ tercero PROVEEDOR--------------
            if (l_drw_documento.Table.Columns.Contains("tercero_proveedor"))
            {
                // Without a tercero_proveedor column the provider id is left as the object set it;
                // an empty value gives 0.
                obj_docu.a_int_id_tercero_proveedor = l_drw_documento["tercero_proveedor"].ToString() != "" ? f_int_buscarValor("tercero_codigo", l_drw_documento["tercero_proveedor"].ToString(), "ter_tercero") : 0;
            }

            //------------ Moneda  OBLIGATORIO--------------
            if (l_drw_documento.Table.Columns.Contains("moneda"))
            {
                // An empty currency code yields 0, while a missing column gives currency id 1.
                obj_docu.a_int_id_moneda = l_drw_documento["moneda"].ToString() != "" ? f_int_buscarValor("moneda_codigo", l_drw_documento["moneda"].ToString(), "gen_moneda") : 0;
            }
            else
            {
                obj_docu.a_int_id_moneda = 1;
            }

            // The limit date is computed only when it still has year 1900 and a priority was
            // resolved, using the priority, the document date and the current user.
            if (obj_docu.a_dat_fechaLimite_fh.Year == 1900 & obj_docu.a_int_id_prioridadDocumento > 0)
            {
                //---Calcular fecha limite
                obj_docu.a_dat_fechaLimite_fh = f_dat_fechaLimite(obj_docu.a_int_id_prioridadDocumento, obj_docu.a_dat_fecha_fh, this.idUsuarioActual);
            }

            //--------------documento PADRE---------
            capadatos.samm_datos.doc_documento documento_padre = null;
            if (l_drw_documento.Table.Columns.Contains("documento_padre"))
            {
                string l_str_txtDE = l_drw_documento["documento_padre"].ToString();
                // The parent is given as "prefix-number", for example "ALQ-15" searches
                // prefijo='ALQ' AND documento_numero=15; a non-numeric number part makes
                // Int32.Parse throw before the try block, and a value without "-" leaves no
                // parent.
                if (l_str_txtDE.Contains("-"))
                {
                    string[] l_str_valCampos = l_str_txtDE.Split('-');
                    DataTable l_dtt = capadatos.samm_datos.doc_documento.f_dttdoc_documentos("prefijo='" + l_str_valCampos[0].ToString().Replace("'", "''") + "' AND documento_numero=" + Int32.Parse(l_str_txtDE.Split('-')[1].ToString()).ToString(), "", "id", m_str_eid);
                    if (l_dtt.Rows.Count > 0)
                    {
                        // The parent's id is stored in a_int_id_documento and the parent is loaded
                        // so its subtype and state can drive the flow lookup.
                        obj_docu.a_int_id_documento = Int32.Parse(l_dtt.Rows[0]["id"].ToString());
                        documento_padre = new capadatos.samm_datos.doc_documento(obj_docu.a_int_id_documento, 0);
                    }
                }

            }
            else
            {
                obj_docu.a_int_id_documento = 0;
            }
            //----------documento numero: Codigo - último
            obj_docu.a_int_documento_numero = 0; //Se le da el numero cuando se confirma el documento
            // New documents always start in the "NUE" state of the rental type.
            obj_docu.a_int_id_estadoTipoDocumento = samm_logica.Documento.f_int_estadoDocumento("NUE", (int)enu_tipoDocumento.alquiler, m_str_eid);
            try
            {
                DataTable l_dtt_doflujo;
                if (documento_padre != null)
                {
                    // A flow row must exist from the parent's subtype and state to this subtype;
                    // without it nothing is inserted.
                    l_dtt_doflujo = capadatos.samm_datos.doc_flujoDocumento.f_dttdoc_flujoDocumentos("id_subtipoDocumento_origen=" + documento_padre.a_int_id_subtipoDocumento +
                          " AND id_estadoTipoDocumento_origen=" + documento_padre.a_int_id_estadoTipoDocumento
                          + " AND id_subtipoDocumento_destino=" + obj_docu.a_int_id_subtipoDocumento, "",
                               "id_estadoTipoDocumento_resultado,replicarItems",
                               m_str_eid);
                }
                else
                {
                    // With no parent, the flow is looked up with origin subtype 0 and origin state
                    // 0, which stands for creating the document directly.
                    l_dtt_doflujo = capadatos.samm_datos.doc_flujoDocumento.f_dttdoc_flujoDocumentos("id_subtipoDocumento_origen=0 AND id_estadoTipoDocumento_origen=0 "
                          + " AND id_subtipoDocumento_destino=" + obj_docu.a_int_id_subtipoDocumento, "",
                            "id_estadoTipoDocumento_resultado,replicarItems",
                            m_str_eid);
                }
                if (l_dtt_doflujo.Rows.Count == 0)
                {
                    return "error_flujoDocumento";
                }
                // Header insert; every later step relies on the id it assigns to obj_docu.
                l_str_error = obj_docu.f_strInsertar(m_str_uid, m_str_eid);

                if (l_str_error == "")
                {
                    // Records the initial state in the contract history right after the insert.
                    samm_logica.Documento.f_str_agregarHistoricoContratos(obj_docu,obj_docu.a_int_id_estadoTipoDocumento,m_str_eid,m_str_uid,m_int_idUsuario,"",false);

                    if (documento_padre!=null)//Solo si se conoce el documento_padre
                    {
                        // Only with a known parent is the state changed and items replicated; its
                        // result replaces l_str_error, and later steps append to it.
                        l_str_error = samm_logica.Documento.f_str_cambiarEstadoDocumentoyReplicarItems(obj_docu, 
                                                                                                    m_str_eid, m_str_eid, m_str_eid, m_str_uid, m_int_idUsuario);
                    }
                    

                    //---Se guarda el detalle:
                    if (p_dts_datosDoc.Tables.Contains("doc_itemDocumento"))
                    {
                        
                        capadatos.samm_datos.doc_documento documento = new capadatos.samm_datos.doc_documento(obj_docu.a_int_id, m_int_idUsuario);
                        // Item errors are appended, so any failing step leaves a non-empty string
                        // and turns the result into the "No se inserto detalle" message.
                        l_str_error += f_str_detalleDocumento(p_dts_datosDoc.Tables["doc_itemDocumento"],ref documento);
                    }
                    if (p_dts_datosDoc.Tables.Contains("doc_documentoAtributo"))
                    {
                        //---Se guardan los atributos
                        l_str_error += f_str_crearAtributo(obj_docu.a_int_id, p_dts_datosDoc.Tables["doc_documentoAtributo"]);
                    }
                    // Totals are recomputed after items and attributes so they reflect the
                    // inserted rows.
                    l_str_error += samm_logica.Documento.f_str_totalizarDocumento(obj_docu.a_int_id, true, m_str_eid,m_int_idUsuario);
                    if (l_str_error == "")
                    {
                        capadatos.samm_datos.doc_documento doc_actualizado = new capadatos.samm_datos.doc_documento(obj_docu.a_int_id, m_int_idUsuario);
                        // The document is reloaded so the prefix and number in the result are the
                        // stored values, not the in-memory ones.
                        l_str_error = "OK|" + doc_actualizado.a_str_prefijo + "-" + doc_actualizado.a_int_documento_numero.ToString() + "|" + doc_actualizado.a_int_id.ToString();
                    }
                    else
                    {
                        l_str_error = "No se inserto detalle: " + l_str_error;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception inside the try, including from lookups, is turned into an error
                // string; rows already inserted are not undone here.
                l_str_error = "No se inserto documento y detalle: " + e.Message;
            }
            return l_str_error;
        }

        /// <summary>
        /// Inserts one item per row for the given document and concatenates each insert's result;
        /// an empty return means every inserted item succeeded. Rows whose catalogue code is
        /// missing or not found are skipped silently.
        /// </summary>
        public string f_str_detalleDocumento(DataTable p_dtt, ref capadatos.samm_datos.doc_documento t_obj_documento)
        {
            capadatos.samm_datos.doc_itemDocumento doc_item;
            string l_str_resultado = "";
            foreach (DataRow row in p_dtt.Rows)
            {
                doc_item = new capadatos.samm_datos.doc_itemDocumento(this.m_int_idUsuario);

                doc_item.a_int_id_documento =t_obj_documento.a_int_id;
                // Without a catalogo column every row gets catalogue 0 and none is saved.
                if (row.Table.Columns.Contains("catalogo"))//se verifica q no sea la fila acumulado
                {
                    doc_item.a_int_id_catalogo = row["catalogo"].ToString() != "" ? f_int_buscarValor("codigoInventario", row["catalogo"].ToString(), "cat_catalogo") : 0;
                    // The catalogue name is the default item text; a non-empty itemDocumento
                    // column overrides it below.
                    doc_item.a_str_itemDocumento = new capadatos.samm_datos.cat_catalogo(doc_item.a_int_id_catalogo, 0).a_str_catalogo;
                }
                else
                {
                    doc_item.a_int_id_catalogo = 0;
                }
                if (doc_item.a_int_id_catalogo != 0) //solo se guarda si encontro el item
                {

                    if (row.Table.Columns.Contains("itemDocumento"))
                    {
                        if (row["itemDocumento"].ToString() != "")
                        {
                            doc_item.a_str_itemDocumento = row["itemDocumento"].ToString();
                        }
                    }

                    //----Codigo
                    if (row.Table.Columns.Contains("itemDocumento_codigo"))
                    {
                        doc_item.a_str_itemDocumento_codigo = row["itemDocumento_codigo"].ToString() != "" ? row["itemDocumento_codigo"].ToString() : "";
                    }
                    else
                    {
                        doc_item.a_str_itemDocumento_codigo = "";
                    }

                    //----documento:alquiler
                    if (row.Table.Columns.Contains("documento_codigo"))
                    {
                        // An item may point at another document: a non-empty documento_codigo
                        // different from the header's code is looked up in doc_documento;
                        // otherwise the item stays on the header document.
                        doc_item.a_int_id_documento = row["documento_codigo"].ToString() != "" && row["documento_codigo"].ToString() != t_obj_documento.a_str_documento_codigo ? f_int_buscarValor("documento_codigo", row["documento_codigo"].ToString(), "doc_documento") : t_obj_documento.a_int_id;
                    }

                    //------------ bodega
                    if (row.Table.Columns.Contains("bodega"))
                    {
                        doc_item.a_int_id_bodega = row["bodega"].ToString() != "" ? f_int_buscarValor("bodega_codigo", row["bodega"].ToString(), "gen_bodega") : 0;
                    }
                    else
                    {
                        doc_item.a_int_id_bodega = 0;
                    }

                    //-------------CentroCosto
                    if (row.Table.Columns.Contains("centroCosto"))
                    {
                        doc_item.a_int_id_centroCosto = row["centroCosto"].ToString() != "" ? f_int_buscarValor("centroCosto_codigo", row["centroCosto"].ToString(), "doc_centroCosto") : 0;
                    }
                    else
                    {
                        doc_item.a_int_id_centroCosto = 0;
                    }
                    //------------ Cantidad  OBLIGATORIO
                    if (row.Table.Columns.Contains("cantidad"))
                    {
                        doc_item.a_dbl_cantidadPlaneado = row["cantidad"].ToString() != "" ? double.Parse(row["cantidad"].ToString()) : 0;
                    }
                    else
                    {
                        doc_item.a_dbl_cantidadPlaneado = 0;
                    }
                    //------------ Valor  Unitario  OBLIGATORIO
                    capadatos.samm_datos.cat_catalogo l_cat_catalogo = new capadatos.samm_datos.cat_catalogo(doc_item.a_int_id_catalogo, 0);
                    // Without a valorUnitario column, a price is computed by f_dbl_cobrar only for
                    // output-type documents; for other types the unit value keeps whatever the new
                    // item object holds.
                    if (row.Table.Columns.Contains("valorUnitario"))
                    {
                        doc_item.a_dbl_valorUnitarioPlaneado = row["valorUnitario"].ToString() != "" ? double.Parse(row["valorUnitario"].ToString()) : 0;
                    }
                    else
                    {
                        int id_tipoDocumento = t_obj_documento.a_int_id_tipodocumento();
                        capadatos.samm_datos.doc_tipoDocumento l_doc_tipoDocumento = new capadatos.samm_datos.doc_tipoDocumento(id_tipoDocumento, 0);
                        if(l_doc_tipoDocumento.a_bol_esSalida)
                        {
                            doc_item.a_dbl_valorUnitarioPlaneado = samm_logica.Documento.f_dbl_cobrar(l_cat_catalogo, ref doc_item, id_tipoDocumento, this.m_str_uid, this.m_str_eid);
                        }
                    }
                    //------------ Descuento
                    if (row.Table.Columns.Contains("descuento"))
                    {
                        doc_item.a_dbl_porcdto = row["descuento"].ToString() != "" ? double.Parse(row["descuento"].ToString()) : 0;
                    }
                    else
                    {
                        doc_item.a_dbl_porcdto = 0;
                    }
                    //------------subtotal
                    if (row.Table.Columns.Contains("subTotal"))
                    {
                        doc_item.a_dbl_subtotalPlaneado = row["subTotal"].ToString() != "" ? double.Parse(row["subTotal"].ToString()) : 0;
                    }
                    else
                    {
                        // Derived subtotal applies the discount percent to quantity times unit
                        // value: 2 × 50 = 100, with descuento 10 becomes 100 − 10 = 90.
                        doc_item.a_dbl_subtotalPlaneado = doc_item.a_dbl_cantidadPlaneado * doc_item.a_dbl_valorUnitarioPlaneado;
                        doc_item.a_dbl_subtotalPlaneado -= doc_item.a_dbl_subtotalPlaneado * doc_item.a_dbl_porcdto / 100;
                    }
                    //--------------Iva
                    if (row.Table.Columns.Contains("iva"))
                    {
                        doc_item.a_dbl_porciva = row["iva"].ToString() != "" ? double.Parse(row["iva"].ToString()) : 0;
                    }
                    else
                    {
                        // Without an iva column the rate comes from the tax record linked to the
                        // catalogue item.
                        doc_item.a_dbl_porciva = new capadatos.samm_datos.gen_impuesto(l_cat_catalogo.a_int_id_impuesto, 0).a_dbl_valor;
                    }
                    //------------Valor iva
                    if (row.Table.Columns.Contains("ivaPlaneado"))
                    {
                        doc_item.a_dbl_ivaPlaneado = row["ivaPlaneado"].ToString() != "" ? double.Parse(row["ivaPlaneado"].ToString()) : 0;
                    }
                    else
                    {
                        // VAT amount is subtotal times rate over 100: 90 × 19 / 100 = 17.1.
                        doc_item.a_dbl_ivaPlaneado = doc_item.a_dbl_subtotalPlaneado * doc_item.a_dbl_porciva / 100;
                    }
                    //------------Total
                    if (row.Table.Columns.Contains("total"))
                    {
                        doc_item.a_dbl_totalPlaneado = row["total"].ToString() != "" ? double.Parse(row["total"].ToString()) : 0;
                    }
                    else
                    {
                        // Total is subtotal plus VAT: 90 + 17.1 = 107.1; a supplied total column
                        // is taken as is without checking it against these values.
                        doc_item.a_dbl_totalPlaneado = doc_item.a_dbl_subtotalPlaneado + doc_item.a_dbl_ivaPlaneado;
                    }
                    //--------------Detalle
                    if (row.Table.Columns.Contains("detalle"))
                    {
                        doc_item.a_str_detalle = row["detalle"].ToString() != "" ? row["detalle"].ToString() : "";
                    }
                    l_str_resultado += doc_item.f_strInsertar(this.m_str_uid, this.m_str_eid);
                }
            }
            return l_str_resultado;
        }

        /// <summary>
        /// Inserts one attribute row per DataTable row for the document and concatenates the insert
        /// results. The columns documentoAtributo and id_atributo are read without a check, so a
        /// table lacking them makes the DataRow indexer throw.
        /// </summary>
        private string f_str_crearAtributo(int p_int_idDocumento, DataTable p_dtt_tablaAtributos)
        {
            string l_str_error = "";
            capadatos.samm_datos.doc_documentoAtributo l_obj_docuAtributo;
            // Inserts use the uid and eid of the seg_usuario loaded with id 1, not the instance
            // fields.
            capadatos.samm_datos.seg_usuario l_obj_usuario = new capadatos.samm_datos.seg_usuario(1, 0); //Usuario administrador.
            foreach (DataRow row in p_dtt_tablaAtributos.Rows)
            {
                l_obj_docuAtributo = new capadatos.samm_datos.doc_documentoAtributo(m_int_idUsuario);
                l_obj_docuAtributo.a_str_documentoAtributo = row["documentoAtributo"].ToString();
                l_obj_docuAtributo.a_int_id_documento = p_int_idDocumento;
                // Attribute and option codes are resolved to ids; empty or unknown codes give 0.
                l_obj_docuAtributo.a_int_id_atributo = row["id_atributo"].ToString() != "" ? f_int_buscarValor("atributo_codigo", row["id_atributo"].ToString(), "cat_atributo") : 0;
                if (p_dtt_tablaAtributos.Columns.Contains("id_opcionAtributo"))
                {
                    l_obj_docuAtributo.a_int_id_opcionAtributo = row["id_opcionAtributo"].ToString() != "" ? f_int_buscarValor("opcionAtributo_codigo", row["id_opcionAtributo"].ToString(), "equ_opcionAtributo") : 0;
                }
                if (p_dtt_tablaAtributos.Columns.Contains("documentoAtributo_codigo"))
                {
                    l_obj_docuAtributo.a_str_documentoAtributo_codigo = row["documentoAtributo_codigo"].ToString();
                }
                l_str_error += l_obj_docuAtributo.f_strInsertar(l_obj_usuario.f_str_getUid(), l_obj_usuario.f_str_getEid());
            }
            return l_str_error;
        }

        /// <summary>
        /// Resolves a code to an id by reflection: the table name, dots turned into underscores,
        /// names a class in the data-layer assembly, and "f_dtt" plus its plural names a static
        /// query method. Returns 0 when the class is not found or no row matches, otherwise the
        /// first row's id.
        /// </summary>
        private int f_int_buscarValor(string p_str_campoBusqueda, string p_str_valorCampoBusqueda, string p_str_tabla)
        {
            int l_int_idElemento = 0;
            Type TipoTabla = Assembly.GetAssembly(typeof(capadatos.samm_datos.cat_atributo)).GetType("capadatos.samm_datos." + p_str_tabla.Replace(".", "_"));
            MethodInfo NomMetodo;
            DataTable dt_tabla = null;
            object[] parametros;
            if (TipoTabla != null)
            {
                NomMetodo = TipoTabla.GetMethod("f_dtt" + Miscelanea.f_str_plural(p_str_tabla.Replace(".", "_")));
                // The value is quoted with single quotes doubled and null treated as empty; the
                // call gets the filter, an empty order, the "id" field list and the tenant id.
                parametros = new string[] { p_str_campoBusqueda + "=\'" + (p_str_valorCampoBusqueda ?? "").Replace("'", "''") + "\'", "", "id", this.m_str_eid };
                try
                {
                    dt_tabla = (DataTable)NomMetodo.Invoke(null, parametros);
                    if (dt_tabla != null)
                    {
                        // One match or several both return the id of the first row returned.
                        if (dt_tabla.Rows.Count == 1)
                        {
                            l_int_idElemento = Int32.Parse(dt_tabla.Rows[0]["id"].ToString());
                        }
                        else if (dt_tabla.Rows.Count > 1)
                        {
                            l_int_idElemento = Int32.Parse(dt_tabla.Rows[0]["id"].ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    // Failures, including a query method that cannot be found, are rethrown with
                    // the method name prefixed.
                    throw new Exception("f_int_buscarValor: " + e.Message);
                }
            }
            return l_int_idElemento;
        }

        /// <summary>
        /// Same reflection scheme as f_int_buscarValor but returns the whole table and passes an
        /// empty tenant id; it returns null when the class is not found, and exceptions are not
        /// caught here.
        /// </summary>
        private DataTable f_dtt_consultar(string p_str_tabla, string p_str_filtro, string p_str_campos)
        {
            Type TipoTabla = Assembly.GetAssembly(typeof(capadatos.samm_datos.cat_pruebaCheckList_atributo)).GetType("capadatos.samm_datos." + p_str_tabla.Replace(".", "_"));
            MethodInfo NomMetodo;
            DataTable dt_tabla = null;
            object[] parametros;

            if (TipoTabla != null)
            {
                NomMetodo = TipoTabla.GetMethod("f_dtt" + Miscelanea.f_str_plural(p_str_tabla.Replace(".", "_")));
                parametros = new string[] { p_str_filtro, "", p_str_campos, "" };
                dt_tabla = (DataTable)NomMetodo.Invoke(null, parametros);
            }
            return dt_tabla;
        }

        /// <summary>
        /// Queries subtype attributes with no ordering and an empty tenant id, passing filter and
        /// fields straight through.
        /// </summary>
        public DataTable f_dtt_obtenerAtributosAlquiler(string p_str_filtro, string p_str_campos)
        {
            return capadatos.samm_datos.doc_subtipoDocumento_atributo.f_dttdoc_subtipoDocumento_atributos(p_str_filtro, "", p_str_campos, "");
        }
    }
}
