/*
 * Creates work orders (OTs) from two kinds of input and stores them through the capadatos data
 * classes. f_str_crearOT validates a JSON object into a doc_documento_ot, fills in subtype, prefix
 * and starting state, inserts it and then adds its details. f_str_crearReaperturaOT loads the
 * stored data of an existing OT, overlays JSON fields on it and passes the resulting DataSet to
 * f_str_crearDocumentoOT. That method maps codes to ids, checks that a document flow exists, and
 * inserts the header, items, attributes and totals. Code-to-id lookups go through
 * f_int_buscarValor and f_dtt_consultar, which find a data class and its query method by name
 * through reflection. Every operation reports through a string: an empty string or an "ok|"/"OK|"
 * prefix means success, anything else is a message.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Web;
using System.Web.UI.WebControls;
using samm_logica;

namespace renrevan
{
    /// <summary>
    /// Work-order service layered on DocumentoServicio. It keeps the company id, a licence string
    /// and the acting user for the reopening path, while f_str_crearOT uses the uid and eid members
    /// it inherits.
    /// </summary>
    class DocumentoOrdenTrabajo: DocumentoServicio, IDocumentoOrdenTrabajo
    {
        /// <summary>
        /// Company identifier used in every data-layer query and insert made by the reopening path.
        /// </summary>
        string m_str_eid;
        /// <summary>
        /// Filled from the licence factory, not from the uid constructor argument; the reopening
        /// path passes it to inserts and integration calls.
        /// </summary>
        string m_str_uid;
        /// <summary>
        /// Acting user id, given to each data object created in the reopening path so it is
        /// attributed to that user.
        /// </summary>
        int m_int_idUsuario;

        /// <summary>
        /// The base class receives the caller's uid. This class keeps its own uid taken from the
        /// licence, so the two can differ.
        /// </summary>
        public DocumentoOrdenTrabajo(int idUsuarioActual, string eid, string uid): base(idUsuarioActual, eid, uid)
        {
            m_str_eid = eid;
            //obtengo las variables globales m_str_eid y m_str_uid
            m_str_uid = FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false);
            // Kept separately so the reopening helpers can build data objects for the same user
            // the base was created with.
            m_int_idUsuario = idUsuarioActual;
        }

        /// <summary>
        /// Passes straight through to the data layer: p_str_filtro is a filter expression,
        /// p_str_orden a sort, p_str_campo the column list and p_str_eid the company.
        /// </summary>
        public DataTable f_dtt_consultarOrdenTrabajo(string p_str_filtro, string p_str_orden, string p_str_campo, string p_str_eid)
        {
            return capadatos.samm_datos.doc_documento_ot.f_dttdoc_documento_otes(p_str_filtro, p_str_orden, p_str_campo, p_str_eid);
        }
        //crear una orden de trabajo
        public string f_str_crearOT(JObject p_job_ot, out capadatos.samm_datos.doc_documento_ot p_obj_ot)
        {
            string str_respuesta = "";
            // Boxed as object because the validator fills it through a ref object parameter; it is
            // cast back right after.
            object obj_ot = new capadatos.samm_datos.doc_documento_ot(idUsuarioActual);
            //validacion de la estructura enviada;
            str_respuesta = new Miscelanea().f_str_validarJSONObjeto(p_job_ot, "doc_documento.ot", ref obj_ot);
            // The out parameter is assigned before the result is checked, so on a validation
            // failure the caller still receives the partly filled object.
            p_obj_ot = (capadatos.samm_datos.doc_documento_ot)obj_ot;
            if (str_respuesta == "")
            {
                capadatos.samm_datos.doc_subtipoDocumento obj_subtipoDocumento = new capadatos.samm_datos.doc_subtipoDocumento(p_obj_ot.a_int_id_subtipoDocumento,idUsuarioActual);
                if (p_obj_ot.a_int_id_subtipoDocumento == 0)
                {
                    // When the JSON gives no subtype (0), the subtype configured for
                    // "doc_documento.ot" is used. This happens before the prefix lookup below,
                    // which reads the final subtype.
                    p_obj_ot.a_int_id_subtipoDocumento = f_obj_ObtenerSubtipoConfigurado("doc_documento.ot").a_int_id;
                }
                // The prefix always comes from the resolved subtype record, so any prefix sent in
                // the JSON is overwritten.
                p_obj_ot.a_str_prefijo = new capadatos.samm_datos.doc_subtipoDocumento(p_obj_ot.a_int_id_subtipoDocumento, idUsuarioActual).a_str_prefijo;
              
                //verificar que la OT venga con estado sino ponerlo
                if (p_obj_ot.a_int_id_estadoTipoDocumento == 0)
                {
                    string str_codigoEstadoDoc = "NUE";
                    // The parameter is trimmed before comparing, so " 1" also sets the new OT to
                    // the approved state ("APR") instead of new ("NUE"). A state sent in the JSON
                    // is kept as is.
                    if (Aplicacion.f_str_parametroGeneral("aprobarAlCrearOT", "ots", m_str_eid).Trim() == "1")
                        str_codigoEstadoDoc = "APR";
                    p_obj_ot.a_int_id_estadoTipoDocumento = Documento.f_int_estadoDocumento(str_codigoEstadoDoc, (int)enu_tipoDocumento.ot, m_str_eid);
                }

                // Inserts with the inherited uid and eid. The insert must succeed before the CMM
                // query, because that query needs the id the insert assigns.
                str_respuesta = p_obj_ot.f_strInsertar(uid, eid);
                if (str_respuesta == "")
                {
                    //Actualizar el CMM en la Orden de Trabajo
                    DataTable dtt_CMM = capadatos.samm_datos.doc_documento_ot.f_dtt_CMM(p_obj_ot.a_int_id, "sel_doc_CMM_general");
                    if (dtt_CMM.Rows.Count > 0 && dtt_CMM.Columns.Count > 0)
                    {
                        p_obj_ot.a_str_documento_ot = dtt_CMM.Rows[0][0].ToString();
                    }
                    // Details are added from the same JSON the header came from. Any message from
                    // this step becomes the return value.
                    str_respuesta = f_str_agregarDetallesDocumento(p_obj_ot.a_int_id, p_job_ot);
                    if (str_respuesta == "") {
                        // Lowercase "ok|" with nothing after it, unlike the "OK|prefix-number|id"
                        // returned by the reopening path.
                        str_respuesta = "ok|";
                    }
                }
            }            
            return str_respuesta;
        }

        /// <summary>
        /// Expects a JSON object with an integer idOT and optional objects doc_documento_ot,
        /// doc_itemDocumento and doc_documentoAtributo. For example,
        /// {"idOT":15,"doc_documento_ot":{"prioridadDocumento":"ALTA"}} copies OT 15 with its
        /// priority code replaced by "ALTA".
        /// </summary>
        public string f_str_crearReaperturaOT(string p_str_estructuraJSON)
        {
            string str_respuesta = "";
            JObject job_registro = JObject.Parse(p_str_estructuraJSON);
            if (job_registro.SelectToken("idOT") != null)
            {
                // int.Parse throws if idOT is not an integer. The DataSet from this query is the
                // base row: its first table, row 0, supplies every field the JSON does not
                // override.
                DataSet dts_documento = capadatos.samm_datos.doc_documento_ot.f_dts_datosOTGarantia(int.Parse(job_registro.SelectToken("idOT").ToString()));
                if (job_registro.SelectToken("doc_documento_ot") != null)
                {
                    JObject job_ot = JObject.Parse(job_registro.SelectToken("doc_documento_ot").ToString());
                    if (job_ot.HasValues)
                    {
                        // Each property of doc_documento_ot overwrites the same-named column of
                        // row 0. Unknown names become new columns, which DataTable creates as
                        // string columns, so f_str_crearDocumentoOT will see them through
                        // Columns.Contains.
                        for (JToken jdr = job_ot.First; jdr != null; jdr = jdr.Next)
                        {
                            string str_campo = ((JProperty)jdr).Name.ToString();
                            if (!dts_documento.Tables[0].Columns.Contains(str_campo))
                            {
                                dts_documento.Tables[0].Columns.Add(str_campo);
                            }
                            dts_documento.Tables[0].Rows[0][str_campo] = ((JProperty)jdr).Value.ToString();

                        }
                    }
                }

                if (job_registro.SelectToken("doc_itemDocumento") != null)
                {
                    // JObject.Parse requires an object here, so only one item can be sent. It
                    // becomes a one-row table named "doc_itemDocumento", the name
                    // f_str_crearDocumentoOT looks for.
                    JObject job_ot = JObject.Parse(job_registro.SelectToken("doc_itemDocumento").ToString());
                    if (job_ot.HasValues)
                    {
                        DataTable dtt_itemsDoc = new DataTable();
                        dtt_itemsDoc.TableName = "doc_itemDocumento";
                        // The row is added before any column exists; columns added afterwards
                        // extend that row, so each property ends up in row 0.
                        dtt_itemsDoc.Rows.Add(dtt_itemsDoc.NewRow());
                        for (JToken jdr = job_ot.First; jdr != null; jdr = jdr.Next)
                        {
                            string str_campo = ((JProperty)jdr).Name.ToString();
                            if (!dtt_itemsDoc.Columns.Contains(str_campo))
                            {
                                dtt_itemsDoc.Columns.Add(str_campo);
                            }
                            dtt_itemsDoc.Rows[0][str_campo] = ((JProperty)jdr).Value.ToString();
                        }
                        dts_documento.Tables.Add(dtt_itemsDoc);

                    }
                }

                if (job_registro.SelectToken("doc_documentoAtributo") != null)
                {
                    // Built the same way as the item table: one attribute row in a table named
                    // "doc_documentoAtributo", which f_str_crearDocumentoOT uses to decide whether
                    // to create attributes.
                    JObject job_ot = JObject.Parse(job_registro.SelectToken("doc_documentoAtributo").ToString());
                    if (job_ot.HasValues)
                    {
                        DataTable dtt_atributos = new DataTable();
                        dtt_atributos.TableName = "doc_documentoAtributo";
                        dtt_atributos.Rows.Add(dtt_atributos.NewRow());
                        for (JToken jdr = job_ot.First; jdr != null; jdr = jdr.Next)
                        {
                            string str_campo = ((JProperty)jdr).Name.ToString();
                            if (!dtt_atributos.Columns.Contains(str_campo))
                            {
                                dtt_atributos.Columns.Add(str_campo);
                            }
                            dtt_atributos.Rows[0][str_campo] = ((JProperty)jdr).Value.ToString();
                        }
                        dts_documento.Tables.Add(dtt_atributos);
                    }
                }

                // Exceptions from lookups and parsing inside f_str_crearDocumentoOT that run
                // before its try block reach the caller of this method.
                str_respuesta = f_str_crearDocumentoOT(dts_documento);
            }
            else
            {
                str_respuesta = "El JSON no contiene el campo idOT";
            }

            return str_respuesta;
        }

        /// <summary>
        /// Builds and inserts a work order from row 0 of the first table. Optional tables
        /// "doc_itemDocumento" and "doc_documentoAtributo" supply items and attributes. The columns
        /// prioridadDocumento and tercero_cliente are read without a Contains check, so the row
        /// must have them; every other column is optional.
        /// </summary>
        private string f_str_crearDocumentoOT(DataSet p_dts_datosDoc)
        {
            string str_respuesta = "";
            string str_respuestaID = "";
            capadatos.samm_datos.doc_documento_ot obj_documento = new capadatos.samm_datos.doc_documento_ot(m_int_idUsuario);
            // The new header is always saved as active, whatever the source row holds.
            obj_documento.a_bol_active = true;
            DataRow dr = p_dts_datosDoc.Tables[0].Rows[0];
            if (dr.Table.Columns.Contains("subtipoDocumento"))
            {
                if (dr["subtipoDocumento"].ToString() != "")
                {
                    // A non-empty code is mapped through doc_subtipoDocumento; a code that is not
                    // found gives 0.
                    obj_documento.a_int_id_subtipoDocumento = f_int_buscarValor("subtipodocumento_codigo", dr["subtipoDocumento"].ToString(), "doc_subtipoDocumento");                 
                }
                else
                {
                    // An empty code falls back to the work-order subtype. If the column is
                    // missing, the subtype keeps the constructor's value.
                    obj_documento.a_int_id_subtipoDocumento = (int)enu_subtipoDocumento.ordenTrabajo;                   
                }
                if (str_respuesta != "")
                {
                    return str_respuesta;
                }
            }
            // The prefix comes from the subtype record loaded with user id 1, not the acting user.
            obj_documento.a_str_prefijo = new capadatos.samm_datos.doc_subtipoDocumento(obj_documento.a_int_id_subtipoDocumento, 1).a_str_prefijo;

            if (dr["prioridadDocumento"].ToString() != "")
            {
                // The code is escaped by doubling single quotes before it goes into the filter
                // text. The filter keeps only active priorities with id_tipoDocumento=2, and any
                // match takes the first row's id.
                DataTable dttPrioridad = f_dtt_consultar("doc_prioridadDocumento", "id_tipoDocumento=2 and active=1 and prioridadDocumento_codigo='" + dr["prioridadDocumento"].ToString().Replace("'", "''") + "'", "id");
                if (dttPrioridad.Rows.Count > 0)
                {
                    obj_documento.a_int_id_prioridadDocumento = int.Parse(dttPrioridad.Rows[0]["id"].ToString());
                }
                else
                {
                    obj_documento.a_int_id_prioridadDocumento = 0;
                }
            }
            else
            {
                obj_documento.a_int_id_prioridadDocumento = 0;
            }

            // A client code is mapped to ter_tercero's id. An empty value uses the client linked
            // to the authenticated user.
            if (dr["tercero_cliente"].ToString() != "")
            {
                obj_documento.a_int_id_tercero_cliente = f_int_buscarValor("tercero_codigo", dr["tercero_cliente"].ToString(), "ter_tercero");
            }
            else
            {
                obj_documento.a_int_id_tercero_cliente = f_int_clienteUsuarioAutenticado();
            }
            // A sucursal column that is present but empty gives 0. Without the column, the chosen
            // client's default branch is used, so the client must be resolved first.
            if (dr.Table.Columns.Contains("sucursal"))
            {
                obj_documento.a_int_id_sucursal = (dr["sucursal"].ToString() != "") ? f_int_buscarValor("sucursal_codigo", dr["sucursal"].ToString(), "ter_sucursal") : 0;
            }
            else
            {
                obj_documento.a_int_id_sucursal = f_int_sucursalXDefecto(obj_documento.a_int_id_tercero_cliente);
            }
                        
            if (dr.Table.Columns.Contains("fecha"))
            {
                // DateTime.Parse uses the current culture and throws on malformed text. This path
                // runs outside the try block below, so the exception reaches the caller.
                obj_documento.a_dat_fecha_fh = DateTime.Parse(dr["fecha"].ToString()); ;
            }
            else
            {
                obj_documento.a_dat_fecha_fh = DateTime.Now;
            }
            if (dr.Table.Columns.Contains("fechaSugerida"))
            {
                obj_documento.a_dat_fechaSugerida_fh = DateTime.Parse(dr["fechaSugerida"].ToString());
            }

            // 1 January 1900 is written as the close date. The limit-date step below treats year
            // 1900 as unset.
            obj_documento.a_dat_fechaCierre_ff = new DateTime(1900, 1, 1);           


            if (dr.Table.Columns.Contains("tipoServicio"))
            {
                obj_documento.a_int_id_tipoServicio = (dr["tipoServicio"].ToString() != "") ? f_int_buscarValor("tipoServicio_codigo", dr["tipoServicio"].ToString(), "gen_tipoServicio") : 0;
            }
            else
            {
                obj_documento.a_int_id_tipoServicio = 0;
            }


            if (dr.Table.Columns.Contains("equipo"))
            {
                // Equipment is found by serial number (equipo_serial), not by a code column.
                obj_documento.a_int_id_equipo = (dr["equipo"].ToString() != "") ? f_int_buscarValor("equipo_serial", dr["equipo"].ToString(), "equ_equipo") : 0;
            }
            else
            {
                obj_documento.a_int_id_equipo = 0;
            }

            if (dr.Table.Columns.Contains("documento"))
            {
                obj_documento.a_str_documento = (dr["documento"].ToString() != "") ? dr["documento"].ToString() : "";
                // a_str_documento_ot mirrors a_str_documento so both hold the same reference text.
                obj_documento.a_str_documento_ot = obj_documento.a_str_documento;
            }
            else
            {
                obj_documento.a_str_documento = ""; obj_documento.a_str_documento_ot = "";
            }
            if (dr.Table.Columns.Contains("documento_codigo"))
            {
                obj_documento.a_str_documento_codigo = (dr["documento_codigo"].ToString() != "") ? dr["documento_codigo"].ToString() : "";
            }
            else
            {
                obj_documento.a_str_documento_codigo = "";
            }
            if (dr.Table.Columns.Contains("contacto"))
            {
                obj_documento.a_str_contacto = (dr["contacto"].ToString() != "") ? dr["contacto"].ToString() : "";
            }
            else
            {
                obj_documento.a_str_contacto = "";
            }

            if (dr.Table.Columns.Contains("cargo"))
            {
                obj_documento.a_str_cargo = (dr["cargo"].ToString() != "") ? dr["cargo"].ToString() : "";
            }
            else
            {
                obj_documento.a_str_cargo = "";
            }

            if (dr.Table.Columns.Contains("tercero_proveedor"))
            {
                // Without the column, a_int_id_tercero_proveedor is left at whatever the
                // constructor set.
                obj_documento.a_int_id_tercero_proveedor = (dr["tercero_proveedor"].ToString() != "") ? f_int_buscarValor("tercero_codigo", dr["tercero_proveedor"].ToString(), "ter_tercero") : 0;
            }

            if (dr.Table.Columns.Contains("moneda"))
            {
                // Without the column the currency id is 1. With the column present but empty it is
                // 0.
                obj_documento.a_int_id_moneda = (dr["moneda"].ToString() != "") ? f_int_buscarValor("moneda_codigo", dr["moneda"].ToString(), "gen_moneda") : 0;
            }
            else
            {
                obj_documento.a_int_id_moneda = 1;
            }
                        
            if (dr.Table.Columns.Contains("motivoServicio"))
            {
                obj_documento.a_str_motivoServicio = (dr["motivoServicio"].ToString() != "") ? dr["motivoServicio"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("enTaller"))
            {
                // bool.Parse accepts only "True"/"False" (any case, with surrounding spaces).
                // Values such as "1" throw here, outside the try block.
                obj_documento.a_bol_enTaller = (dr["enTaller"].ToString() != "") ? bool.Parse(dr["enTaller"].ToString()) : false;
            }
            if (dr.Table.Columns.Contains("diagnosticoInicial"))
            {
                obj_documento.a_str_diagnosticoInicial = (dr["diagnosticoInicial"].ToString() != "") ? dr["diagnosticoInicial"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("contacto"))
            {
                obj_documento.a_str_contacto = (dr["contacto"].ToString() != "") ? dr["contacto"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("cargo"))
            {
                obj_documento.a_str_cargo = (dr["cargo"].ToString() != "") ? dr["cargo"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("telefono"))
            {
                obj_documento.a_str_telefono = (dr["telefono"].ToString() != "") ? dr["telefono"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("fax"))
            {
                obj_documento.a_str_fax = (dr["fax"].ToString() != "") ? dr["fax"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("email"))
            {
                obj_documento.a_str_email = (dr["email"].ToString() != "") ? dr["email"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("direccionUbicacion"))
            {
                obj_documento.a_str_direccionUbicacion = (dr["direccionUbicacion"].ToString() != "") ? dr["direccionUbicacion"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("duracionEstimada"))
            {
                // double.Parse uses the current culture, so the decimal separator must match the
                // server's culture.
                obj_documento.a_dbl_duracionEstimada = (dr["duracionEstimada"].ToString() != "") ? double.Parse(dr["duracionEstimada"].ToString()) : 0;
            }
            // The garantia and compromiso dates are set only when the column exists and is
            // non-empty; otherwise they keep their defaults.
            if (dr.Table.Columns.Contains("fechaGarantia_ff") && dr["fechaGarantia_ff"].ToString() != "")
            {
                obj_documento.a_dat_fechaGarantia_ff = DateTime.Parse(dr["fechaGarantia_ff"].ToString());
            }
            if (dr.Table.Columns.Contains("fechaCompromiso_fh") && dr["fechaCompromiso_fh"].ToString() != "")
            {
                obj_documento.a_dat_fechaCompromiso_fh = DateTime.Parse(dr["fechaCompromiso_fh"].ToString());
            }
            if (dr.Table.Columns.Contains("trabajos"))
            {
                obj_documento.a_str_trabajos = (dr["trabajos"].ToString() != "") ? dr["trabajos"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("recomendaciones"))
            {
                obj_documento.a_str_recomendaciones = (dr["recomendaciones"].ToString() != "") ? dr["recomendaciones"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("compromisos"))
            {
                obj_documento.a_str_compromisos = (dr["compromisos"].ToString() != "") ? dr["compromisos"].ToString() : "";
            }
            if (dr.Table.Columns.Contains("reclamacionFabrica"))
            {
                obj_documento.a_str_reclamacionFabrica = (dr["reclamacionFabrica"].ToString() != "") ? dr["reclamacionFabrica"].ToString() : "";
            }
            // The three percentages (cliente, distribuidor, fabricante) are parsed separately.
            // Nothing here checks that they add up to a total.
            if (dr.Table.Columns.Contains("porcentajeCliente") && dr["porcentajeCliente"].ToString() !="")
            {
                obj_documento.a_dbl_porcentajeCliente = double.Parse(dr["porcentajeCliente"].ToString());
            }
            if (dr.Table.Columns.Contains("porcentajeDistribuidor") && dr["porcentajeDistribuidor"].ToString() != "")
            {
                obj_documento.a_dbl_porcentajeDistribuidor = double.Parse(dr["porcentajeDistribuidor"].ToString());
            }
            if (dr.Table.Columns.Contains("porcentajeFabricante") && dr["porcentajeFabricante"].ToString() != "")
            {
                obj_documento.a_dbl_porcentajeFabricante = double.Parse(dr["porcentajeFabricante"].ToString());
            }
            if (dr.Table.Columns.Contains("segunTempario"))
            {
                obj_documento.a_bol_segunTempario = (dr["segunTempario"].ToString() != "") ? bool.Parse(dr["segunTempario"].ToString()) : false;
            }
            if (dr.Table.Columns.Contains("distribuyeCentros"))
            {
                obj_documento.a_bol_distribuyeCentros = (dr["distribuyeCentros"].ToString() != "") ? bool.Parse(dr["distribuyeCentros"].ToString()) : false;
            }
            if (dr.Table.Columns.Contains("usuario_coordinador"))
            {
                // The coordinator is found by user code in seg_usuario; unknown codes give 0.
                obj_documento.a_int_id_usuario_coordinador = (dr["usuario_coordinador"].ToString() != "") ? f_int_buscarValor("usuario_codigo", dr["usuario_coordinador"].ToString(), "seg_usuario") : 0;
            }
            if (dr.Table.Columns.Contains("motivoCancelacion"))
            {
                obj_documento.a_int_id_motivoCancelacion = (dr["motivoCancelacion"].ToString() != "") ? f_int_buscarValor("motivoCancelacion_codigo", dr["motivoCancelacion"].ToString(), "ort_motivoCancelacion") : 0;
            }
            if (dr.Table.Columns.Contains("sistema"))
            {
                obj_documento.a_int_id_sistema = (dr["sistema"].ToString() != "") ? f_int_buscarValor("sistema_codigo", dr["sistema"].ToString(), "cat_sistema") : 0;
            }
            if (dr.Table.Columns.Contains("departamentoSolicitud"))
            {
                obj_documento.a_int_id_departamentoSolicitud = (dr["departamentoSolicitud"].ToString() != "") ? f_int_buscarValor("departamentoSolicitud_codigo", dr["departamentoSolicitud"].ToString(), "ort_departamentoSolicitud") : 0;
            }
            if (dr.Table.Columns.Contains("contrato"))
            {
                obj_documento.a_int_id_contrato = (dr["contrato"].ToString() != "") ? f_int_buscarValor("contrato_codigo", dr["contrato"].ToString(), "cnt_contrato") : 0;
            }
            if (dr.Table.Columns.Contains("zona"))
            {
                obj_documento.a_int_id_zona = (dr["zona"].ToString() != "") ? f_int_buscarValor("zona_codigo", dr["zona"].ToString(), "gen_zona") : 0;
            }

            //establecer la fecha limite
            if (obj_documento.a_dat_fechaLimite_fh.Year == 1900 & obj_documento.a_int_id_prioridadDocumento > 0)
            {
                // Runs only when the limit date still has year 1900 and a priority was resolved.
                // The limit is computed from that priority and the document date, so both must be
                // set before this step.
                obj_documento.a_dat_fechaLimite_fh = f_dat_fechaLimite(obj_documento.a_int_id_prioridadDocumento, obj_documento.a_dat_fecha_fh, idUsuarioActual);
            }

            //consultar el documento de referencia si existe
            DataTable dttBusqueda;
            capadatos.samm_datos.doc_documento obj_documentoPadre = null;
            if (dr.Table.Columns.Contains("documento_padre"))
            {
                string str_documentoPadre = dr["documento_padre"].ToString();
                // The parent reference has the form PREFIX-NUMBER. For "OT-125" the filter becomes
                // prefijo='OT' AND documento_numero=125. Only the first two parts are used, so in
                // "A-B-7" the number part is "B", TryParse fails and no parent is linked.
                if (str_documentoPadre.Contains("-"))
                {
                    string[] strVec = str_documentoPadre.Split('-');
                    int int_numeroPadre;
                    if (int.TryParse(strVec[1], out int_numeroPadre))
                    {
                        dttBusqueda = capadatos.samm_datos.doc_documento.f_dttdoc_documentos("prefijo='" + strVec[0].ToString().Replace("'", "''") + "' AND documento_numero=" + int_numeroPadre.ToString(), "", "id", m_str_eid);
                        if (dttBusqueda.Rows.Count > 0)
                        {
                            // The parent is loaded only when a match is found. When it is not
                            // found, a_int_id_documento keeps its constructor value and the flow
                            // check below uses origin 0/0.
                            obj_documento.a_int_id_documento = int.Parse(dttBusqueda.Rows[0]["id"].ToString());
                            obj_documentoPadre = new capadatos.samm_datos.doc_documento(obj_documento.a_int_id_documento, 0);
                        }
                    }
                }
            }
            else
            {
                obj_documento.a_int_id_documento = 0;
            }

            // The number is sent as 0; the real number is read back from the database after the
            // insert to build the success text.
            obj_documento.a_int_documento_numero = 0;
            //si la variable aprobarAlCrearOT es igual a 1 obtener el codigo de estado aprobados de la tabla doc_estadoTipoDocumento, de lo contrario el codigo nuevos
            if (Aplicacion.f_str_parametroGeneral(enu_config.aprobarAlCrearOT.ToString(), "ots", m_str_eid) == "1")
                obj_documento.a_int_id_estadoTipoDocumento = Documento.f_int_estadoDocumento("APR", (int)enu_tipoDocumento.ot, m_str_eid);
            else
                obj_documento.a_int_id_estadoTipoDocumento = Documento.f_int_estadoDocumento("NUE", (int)enu_tipoDocumento.ot, m_str_eid);
            // Only the flow check and the steps after it are inside this try. Errors in the
            // mapping above propagate instead of becoming a message.
            try
            {
                DataTable dttFlujo;
                //validar que el documento tenga un flujo
                dttFlujo = capadatos.samm_datos.doc_flujoDocumento.f_dttdoc_flujoDocumentos(string.Format("id_subtipoDocumento_origen={0} AND id_estadoTipoDocumento_origen={1} AND id_subtipoDocumento_destino={2}", obj_documentoPadre != null ? obj_documentoPadre.a_int_id_subtipoDocumento : 0,
                    obj_documentoPadre != null ? obj_documentoPadre.a_int_id_estadoTipoDocumento : 0,
                    obj_documento.a_int_id_subtipoDocumento), "", "id_estadoTipoDocumento_resultado,replicarItems", m_str_eid);
                if (dttFlujo.Rows.Count == 0)
                {
                    return "error_flujoDocumento";
                }

                // Uses the licence uid field rather than the inherited uid.
                str_respuesta = obj_documento.f_strInsertar(m_str_uid, m_str_eid);
                if (str_respuesta == "")
                {
                    //LLAMAR A PUNTO DE INTEGRACION DE API DE ESTADOS
                    string str_reqID = FabricaSesionUsuario.obtenerSesion(eid).f_str_obtenerSesionActual(idUsuarioActual); 
                    // The integration point's result becomes the running response. A non-empty
                    // message from it makes the whole call end in the "No se inserto detalle"
                    // branch, even though the header is already inserted.
                    str_respuesta = new samm_logica.Documento().f_str_consumirPuntoIntegracionXEstadoDocumento(obj_documento, obj_documento.a_int_id_estadoTipoDocumento
                                , string.Empty, false, str_reqID, m_int_idUsuario, m_str_eid, m_str_uid);

                    if (obj_documentoPadre != null)
                    {
                        // With a parent, this result replaces the integration result rather than
                        // adding to it. The company id is passed in three argument positions.
                        str_respuesta = Documento.f_str_cambiarEstadoDocumentoyReplicarItems(obj_documento, m_str_eid, m_str_eid, m_str_eid, m_str_uid, m_int_idUsuario, string.Empty);
                    }
                    //ejecutar desde el metodo el detalle
                    if (p_dts_datosDoc.Tables.Contains("doc_itemDocumento"))
                    {
                        // The header is reloaded from the database by id, so the items see the
                        // stored values (codigo, tipo) and not only what was set in memory.
                        capadatos.samm_datos.doc_documento obj_docPadreDetalle = new capadatos.samm_datos.doc_documento(obj_documento.a_int_id, m_int_idUsuario);
                        str_respuesta = str_respuesta + f_str_detalleDocumento(p_dts_datosDoc.Tables["doc_itemDocumento"], ref obj_docPadreDetalle);
                    }
                    //ejecutar desde el metodo los atributos
                    if (p_dts_datosDoc.Tables.Contains("doc_documentoAtributo"))
                    {
                        str_respuesta = str_respuesta + f_str_crearAtributo(obj_documento.a_int_id, p_dts_datosDoc.Tables["doc_documentoAtributo"]);
                    }
                    // Totals are computed after items and attributes so they include them.
                    // Messages from each step are concatenated, and success requires all of them
                    // to be empty.
                    str_respuesta = str_respuesta + Documento.f_str_totalizarDocumento(obj_documento.a_int_id, true, m_str_eid, m_int_idUsuario);
                    if (str_respuesta == "")
                    {
                        capadatos.samm_datos.doc_documento obj_docOT = new capadatos.samm_datos.doc_documento(obj_documento.a_int_id, m_int_idUsuario);
                        // Success text has the form "OK|prefix-number|id", for example
                        // "OK|OT-125|9876", taken from a fresh load of the inserted record.
                        str_respuesta = "OK|" + obj_docOT.a_str_prefijo + "-" + obj_docOT.a_int_documento_numero.ToString() + "|" + obj_docOT.a_int_id.ToString();
                    }
                    else
                    {
                        str_respuesta = "No se inserto detalle: " + str_respuesta;
                    }
                }
            }
            catch (Exception ex)
            {
                // Nothing in this method removes a header already inserted before the exception.
                str_respuesta = "No se inserto documento y detalle: " + ex.Message;
            }

            return str_respuesta;
        }
        /// <summary>
        /// Inserts one item per row of p_dtt under t_obj_documento. Missing numeric values are
        /// derived in order: cantidad, unit value, discount, subtotal, IVA rate, IVA, total.
        /// Messages from all inserts are returned concatenated.
        /// </summary>
        public string f_str_detalleDocumento(DataTable p_dtt, ref capadatos.samm_datos.doc_documento t_obj_documento)
        {
            string str_resp = "";
            foreach (DataRow dr in p_dtt.Rows)
            {
                capadatos.samm_datos.doc_itemDocumento obj_detalle = new capadatos.samm_datos.doc_itemDocumento(m_int_idUsuario);
                obj_detalle.a_int_id_documento = t_obj_documento.a_int_id;
                if (dr.Table.Columns.Contains("catalogo"))
                {
                    // A row is inserted only if its catalogo code resolves to a non-zero id. Rows
                    // with no catalogo column or an unknown code are skipped without any message.
                    obj_detalle.a_int_id_catalogo = (dr["catalogo"].ToString() != "") ? f_int_buscarValor("codigoInventario", dr["catalogo"].ToString(), "cat_catalogo") : 0;
                    // The item description defaults to the catalogue name; a non-empty
                    // itemDocumento column replaces it below.
                    obj_detalle.a_str_itemDocumento = new capadatos.samm_datos.cat_catalogo(obj_detalle.a_int_id_catalogo, 0).a_str_catalogo;
                }
                else
                {
                    obj_detalle.a_int_id_catalogo = 0;
                }
                if (obj_detalle.a_int_id_catalogo != 0)
                {

                    if (dr.Table.Columns.Contains("itemDocumento"))
                    {
                        if (dr["itemDocumento"].ToString() != "")
                            obj_detalle.a_str_itemDocumento = dr["itemDocumento"].ToString();
                    }
                    if (dr.Table.Columns.Contains("itemDocumento_codigo"))
                    {
                        obj_detalle.a_str_itemDocumento_codigo = (dr["itemDocumento_codigo"].ToString() != "") ? dr["itemDocumento_codigo"].ToString() : "";
                    }
                    else
                    {
                        obj_detalle.a_str_itemDocumento_codigo = "";
                    }
                    if (dr.Table.Columns.Contains("documento_codigo"))
                    {
                        // A non-empty documento_codigo different from the header's codigo moves
                        // the item to the document found by that code, or to 0 if none is found.
                        // Otherwise the item stays on the header.
                        obj_detalle.a_int_id_documento = (dr["documento_codigo"].ToString() != "" && dr["documento_codigo"].ToString() != t_obj_documento.a_str_documento_codigo) ? f_int_buscarValor("documento_codigo", dr["documento_codigo"].ToString(), "doc_documento") : t_obj_documento.a_int_id;
                    }

                    if (dr.Table.Columns.Contains("bodega"))
                    {
                        obj_detalle.a_int_id_bodega = (dr["bodega"].ToString() != "") ? f_int_buscarValor("bodega_codigo", dr["bodega"].ToString(), "gen_bodega") : 0;
                    }
                    else
                    {
                        obj_detalle.a_int_id_bodega = 0;
                    }

                    if (dr.Table.Columns.Contains("centroCosto"))
                    {
                        obj_detalle.a_int_id_centroCosto = (dr["centroCosto"].ToString() != "") ? f_int_buscarValor("centroCosto_codigo", dr["centroCosto"].ToString(), "doc_centroCosto") : 0;
                    }
                    else
                    {
                        obj_detalle.a_int_id_centroCosto = 0;
                    }

                    if (dr.Table.Columns.Contains("cantidad"))
                    {
                        obj_detalle.a_dbl_cantidadPlaneado = (dr["cantidad"].ToString() != "") ? double.Parse(dr["cantidad"].ToString()) : 0;
                    }
                    else
                    {
                        obj_detalle.a_dbl_cantidadPlaneado = 0;
                    }
                    // Loaded once per row. It is used both for pricing and for the default tax
                    // rate.
                    capadatos.samm_datos.cat_catalogo obj_catalogoItem = new capadatos.samm_datos.cat_catalogo(obj_detalle.a_int_id_catalogo, 0);
                    if (dr.Table.Columns.Contains("valorUnitario"))
                    {
                        obj_detalle.a_dbl_valorUnitarioPlaneado = (dr["valorUnitario"].ToString() != "") ? double.Parse(dr["valorUnitario"].ToString()) : 0;
                    }
                    else
                    {
                        // Without a valorUnitario column, a price is computed only for outgoing
                        // (esSalida) document types. f_dbl_cobrar also gets the item by ref. For
                        // other types the unit value stays at its default.
                        int int_tipoDocumento = t_obj_documento.a_int_id_tipodocumento();
                        capadatos.samm_datos.doc_tipoDocumento obj_tipoDocumento = new capadatos.samm_datos.doc_tipoDocumento(int_tipoDocumento, 0);
                        if (obj_tipoDocumento.a_bol_esSalida)
                        {
                            obj_detalle.a_dbl_valorUnitarioPlaneado = Documento.f_dbl_cobrar(obj_catalogoItem, ref obj_detalle, int_tipoDocumento, m_str_uid, m_str_eid, 0);

                        }
                    }
                    if (dr.Table.Columns.Contains("descuento"))
                    {
                        obj_detalle.a_dbl_porcdto = (dr["descuento"].ToString() != "") ? double.Parse(dr["descuento"].ToString()) : 0;
                    }
                    else
                    {
                        obj_detalle.a_dbl_porcdto = 0;
                    }
                    if (dr.Table.Columns.Contains("subTotal"))
                    {
                        obj_detalle.a_dbl_subtotalPlaneado = (dr["subTotal"].ToString() != "") ? double.Parse(dr["subTotal"].ToString()) : 0;
                    }
                    else
                    {
                        // Subtotal is cantidad × valorUnitario minus the discount percentage. For
                        // example, 3 × 100 = 300, and a 10% discount gives 300 − 30 = 270.
                        obj_detalle.a_dbl_subtotalPlaneado = obj_detalle.a_dbl_cantidadPlaneado * obj_detalle.a_dbl_valorUnitarioPlaneado;
                        obj_detalle.a_dbl_subtotalPlaneado = obj_detalle.a_dbl_subtotalPlaneado - (obj_detalle.a_dbl_subtotalPlaneado * obj_detalle.a_dbl_porcdto / 100);
                    }

                    if (dr.Table.Columns.Contains("iva"))
                    {
                        obj_detalle.a_dbl_porciva = (dr["iva"].ToString() != "") ? double.Parse(dr["iva"].ToString()) : 0;
                    }
                    else
                    {
                        // Without an iva column, the rate comes from the tax linked to the
                        // catalogue item.
                        obj_detalle.a_dbl_porciva = new capadatos.samm_datos.gen_impuesto(obj_catalogoItem.a_int_id_impuesto, 0).a_dbl_valor;
                    }

                    if (dr.Table.Columns.Contains("ivaPlaneado"))
                    {
                        obj_detalle.a_dbl_ivaPlaneado = (dr["ivaPlaneado"].ToString() != "") ? double.Parse(dr["ivaPlaneado"].ToString()) : 0;
                    }
                    else
                    {
                        // IVA is the subtotal times the rate over 100. Continuing the example at
                        // 19%: 270 × 19 / 100 = 51.3.
                        obj_detalle.a_dbl_ivaPlaneado = ((obj_detalle.a_dbl_subtotalPlaneado) * obj_detalle.a_dbl_porciva) / 100;
                    }

                    if (dr.Table.Columns.Contains("total"))
                    {
                        obj_detalle.a_dbl_totalPlaneado = (dr["total"].ToString() != "") ? double.Parse(dr["total"].ToString()) : 0;
                    }
                    else
                    {
                        // Total is subtotal plus IVA, here 270 + 51.3 = 321.3. A supplied
                        // subTotal, ivaPlaneado or total column is taken as given, without
                        // checking it against the other values.
                        obj_detalle.a_dbl_totalPlaneado = obj_detalle.a_dbl_subtotalPlaneado + obj_detalle.a_dbl_ivaPlaneado;
                    }

                    if (dr.Table.Columns.Contains("detalle"))
                    {
                        obj_detalle.a_str_detalle = (dr["detalle"].ToString() != "") ? dr["detalle"].ToString() : "";
                    }

                    // A failed insert adds its message and the loop continues, so later rows are
                    // still attempted.
                    str_resp = str_resp + obj_detalle.f_strInsertar(m_str_uid, m_str_eid);
                }
            }
            return str_resp;
        }

        /// <summary>
        /// Creates one doc_documentoAtributo per row for the given document. The columns
        /// documentoAtributo and id_atributo are read unconditionally, so the table must have them.
        /// </summary>
        private string f_str_crearAtributo(int p_int_idDocumento, DataTable p_dtt_tablaAtributos)
        {
            string str_respuesta = ""; ;
            capadatos.samm_datos.doc_documentoAtributo obj_atributo;
            // Inserts below use the uid and eid of the user with id 1, not the licence fields used
            // elsewhere in this class.
            capadatos.samm_datos.seg_usuario obj_usuarioLicencia = new capadatos.samm_datos.seg_usuario(1, 0);
            foreach (DataRow dr in p_dtt_tablaAtributos.Rows)
            {
                obj_atributo = new capadatos.samm_datos.doc_documentoAtributo(m_int_idUsuario);
                obj_atributo.a_str_documentoAtributo = dr["documentoAtributo"].ToString();
                obj_atributo.a_int_id_documento = p_int_idDocumento;
                // The attribute is found by atributo_codigo. An empty code gives 0 instead of a
                // lookup.
                obj_atributo.a_int_id_atributo = (dr["id_atributo"].ToString() != "") ? f_int_buscarValor("atributo_codigo", dr["id_atributo"].ToString(), "cat_atributo") : 0;
                if (p_dtt_tablaAtributos.Columns.Contains("id_opcionAtributo"))
                {
                    obj_atributo.a_int_id_opcionAtributo = (dr["id_opcionAtributo"].ToString() != "") ? f_int_buscarValor("opcionAtributo_codigo", dr["id_opcionAtributo"].ToString(), "equ_opcionAtributo") : 0;
                }

                if (p_dtt_tablaAtributos.Columns.Contains("documentoAtributo_codigo"))
                {
                    obj_atributo.a_str_documentoAtributo_codigo = dr["documentoAtributo_codigo"].ToString();
                }

                // Messages are concatenated across rows; an empty result means every attribute was
                // inserted.
                str_respuesta = str_respuesta + obj_atributo.f_strInsertar(obj_usuarioLicencia.f_str_getUid(), obj_usuarioLicencia.f_str_getEid());
            }
            return str_respuesta;
        }

        /// <summary>
        /// Returns the id of the first row whose p_str_campoBusqueda equals the given value in the
        /// data class named after p_str_tabla. It returns 0 when the class does not exist or
        /// nothing matches. With several matches the first row wins, exactly as with one.
        /// </summary>
        private int f_int_buscarValor(string p_str_campoBusqueda, string p_str_valorCampoBusqueda, string p_str_tabla)
        {
            int int_idValor = 0;
            // Dots in the table name become underscores, so "doc.documento" and "doc_documento"
            // both resolve to the class capadatos.samm_datos.doc_documento in the assembly that
            // holds cat_atributo.
            Type tipo = Assembly.GetAssembly(typeof(capadatos.samm_datos.cat_atributo)).GetType("capadatos.samm_datos." + (p_str_tabla.Replace(".", "_")));
            if (tipo != null)
            {
                // The query method is found by convention: "f_dtt" followed by the pluralised
                // table name, called as a static method with (filter, order, fields, company).
                MethodInfo mi_tabla = tipo.GetMethod("f_dtt" + Miscelanea.f_str_plural(p_str_tabla.Replace(".", "_")));
                // The value is escaped by doubling single quotes, and the filter compares it as a
                // quoted string whatever the column's type.
                object[] args = { p_str_campoBusqueda + "='" + p_str_valorCampoBusqueda.Replace("'", "''") + "'", "", "id", m_str_eid };
                DataTable dt_datos = null;
                try
                {
                    dt_datos = (DataTable)mi_tabla.Invoke(null, args);
                    if (dt_datos != null)
                    {
                        if (dt_datos.Rows.Count == 1)
                        {
                            int_idValor = int.Parse(dt_datos.Rows[0]["id"].ToString());
                        }
                        else if (dt_datos.Rows.Count > 1)
                        {
                            int_idValor = int.Parse(dt_datos.Rows[0]["id"].ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a missing query method, is rethrown with the prefix
                    // "f_int_buscarValor: ", and the original exception is not kept.
                    throw new Exception("f_int_buscarValor: " + ex.Message);
                }
            }
            return int_idValor;
        }
        /// <summary>
        /// Resolves the data class and query method by the same naming convention as
        /// f_int_buscarValor and returns the whole result. It returns null when the class is not
        /// found and has no exception handling.
        /// </summary>
        private DataTable f_dtt_consultar(string p_str_tabla, string p_str_filtro, string p_str_campos)
        {
            Type tipo = Assembly.GetAssembly(typeof(capadatos.samm_datos.cat_pruebaCheckList_atributo)).GetType("capadatos.samm_datos." + (p_str_tabla.Replace(".", "_")));
            DataTable dtt_datos = null;
            if (tipo != null)
            {
                MethodInfo mi_tabla = tipo.GetMethod("f_dtt" + Miscelanea.f_str_plural(p_str_tabla.Replace(".", "_")));
                // An empty company id is passed, so this query is not restricted to m_str_eid.
                object[] args = { p_str_filtro, "", p_str_campos, "" };
                dtt_datos = (DataTable)mi_tabla.Invoke(null, args);
            }
            return dtt_datos;

        }


        /// <summary>
        /// Reads the attribute definitions for OT subtypes with the given filter and field list,
        /// passing no order and an empty company id.
        /// </summary>
        public DataTable f_dtt_obtenerAtributosOT(string p_str_filtro, string p_str_campos)
        {
            return capadatos.samm_datos.doc_subtipoDocumento_atributo.f_dttdoc_subtipoDocumento_atributos(p_str_filtro, "", p_str_campos, "");
        }


    }
}
