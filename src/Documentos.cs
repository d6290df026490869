/*
 * Base logic shared by document types: it saves item lines and attributes from JSON, records state
 * history and comments, sets a new document's initial state, computes line amounts, and moves
 * executed amounts into planned ones. The fields eid, uid and idUsuarioActual are set once in the
 * constructor and passed into most lookups and saves. JSON items go from
 * f_str_agregarDetallesDocumento to f_str_agregarItemDocumento, then to the private int-based
 * f_str_agregarDetalleDocumentoPlaneado, which computes totals and saves through
 * Documento.f_str_guardarItemDocumento. The public string overload first turns identifiers into
 * ids and then takes the same path. Errors come back as strings, and an empty string means
 * success.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Linq;
using capadatos;
using capadatos.samm_datos;
using samm_logica;
using samm_logica.samm_notificacion;
using Newtonsoft.Json.Linq;


namespace renrevan
{
    /// <summary>
    /// Abstract base for document classes; it also turns "prefix-number" document identifiers into
    /// ids through f_int_obtenerID.
    /// </summary>
    abstract class Documentos : InterpreteId, IDocumentoDetallable
    {
        /// <summary>
        /// Passed as the context argument to most queries, inserts and parameter lookups in this
        /// class.
        /// </summary>
        protected string eid;
        /// <summary>
        /// Passed to insert and save calls together with eid.
        /// </summary>
        protected string uid;
        protected int idUsuarioActual;
        /// <summary>
        /// Shared query helper for most lookups here; f_lis_obtenerID and
        /// f_lis_obtenerIdentificador create their own ConsultaBD instead.
        /// </summary>
        protected ConsultaBD consultaBD = new ConsultaBD();

        /// <summary>
        /// Only stores the three values; nothing is validated or loaded here.
        /// </summary>
        public Documentos(int idUsuarioActual, string eid, string uid)
        {
            this.eid = eid;
            this.uid = uid;
            this.idUsuarioActual = idUsuarioActual;
        }

        /// <summary>
        /// Runs the steps that follow a new document: history entry, optional mail, then state
        /// change with item replication. Each step runs only while resultado is still empty, so the
        /// first error message is returned and later steps are skipped. An empty result means every
        /// step that ran succeeded.
        /// </summary>
        protected string f_str_accionesAlCrearDocumento(int p_int_idDocumento, int p_int_numeroDocumento)
        {
            string resultado = "";
            string asunto = "";
            
            // Loaded once; its current state id and id are read by the steps below.
            var par_ent_documento = new doc_documento(p_int_idDocumento, idUsuarioActual);

            if (resultado == "") {
                // Uses the private overload, so an empty note is stored and no comment row is
                // added.
                resultado = f_str_agregarHistorico(par_ent_documento, par_ent_documento.a_int_id_estadoTipoDocumento, eid, uid, idUsuarioActual, "");

                if (resultado == "")
                {
                    // Mail is sent only when f_bol_validarEnviodeCorreos allows it; otherwise this
                    // step is skipped and the state change still runs.
                    Correo correo = new Correo(Miscelanea.f_str_sitioWeb(), eid);

                    if (correo.f_bol_validarEnviodeCorreos())
                    {
                        // A mail error returned here stops the state change below.
                        resultado = correo.f_str_enviarCorreoCambioEstado(par_ent_documento, asunto, par_ent_documento.f_str_getUid(), idUsuarioActual, null, null, null, "", "");
                    }

                    // The id check keeps the state change from running on a document that did not
                    // load.
                    if (par_ent_documento.a_int_id_documento > 0 && resultado == "")
                    {
                        // eid is passed for three of the arguments.
                        resultado = Documento.f_str_cambiarEstadoDocumentoyReplicarItems(par_ent_documento, eid, eid, eid, uid, idUsuarioActual);
                    }
                }

                p_int_numeroDocumento = par_ent_documento.a_int_documento_numero;
            }

            return resultado;
        }

        /// <summary>
        /// Reads two optional keys from the document JSON, "doc_itemDocumento" and "atributos", and
        /// saves each one that is present and non-empty. Items are saved before attributes, and
        /// attributes are saved even if items failed. The two messages are joined, so an item error
        /// followed by a successful attribute save returns the item error alone.
        /// </summary>
        protected string f_str_agregarDetallesDocumento(int p_int_idDocumento, JObject p_job_documento)
        {
            string msj = "";
            string msjAtributo = "";

            // SelectToken gives null for a missing key. An empty array prints as "[]", not "", so
            // it still passes this check and just adds nothing.
            if (p_job_documento.SelectToken("doc_itemDocumento") != null && p_job_documento.SelectToken("doc_itemDocumento").ToString() != "")
            {
                msj = f_str_agregarItemDocumento(p_int_idDocumento, JArray.Parse(p_job_documento.SelectToken("doc_itemDocumento").ToString()));
            }

            if (p_job_documento.SelectToken("atributos") != null && p_job_documento.SelectToken("atributos").ToString() != "")
            {
                // The attribute handler comes from the factory with the same user and context as
                // this object.
                var atributo = FabricaAtributo.f_obj_obtenerAtributo(idUsuarioActual, eid, uid);
                msjAtributo = atributo.f_str_crearAtributosDocumento(p_int_idDocumento, JArray.Parse(p_job_documento.SelectToken("atributos").ToString()));
            }

            return msj + msjAtributo;
        }

        /// <summary>
        /// Returns "" when every item saved, and also when the array is empty.
        /// </summary>
        protected string f_str_agregarItemDocumento(int p_int_idDocumento, JArray p_jar_itemDocumento)
        {
            string msj = "";
            doc_itemDocumento doc_itemDocumento;
            object doc_itemDocumento_o;

            // Each element must be a JSON object, or the cast in the foreach throws. Items are
            // added one at a time, and the method stops at the first one that fails validation or
            // fails to save, so items before it stay saved.
            foreach (JObject objTemp in p_jar_itemDocumento)
            {
                // A fresh object for each element, filled by the validator through the ref
                // argument and cast back below.
                doc_itemDocumento_o = new doc_itemDocumento(idUsuarioActual);

                // Adds the document id only when the element lacks it, and changes the caller's
                // JObject in place. The save below still uses p_int_idDocumento, not this key.
                if (!objTemp.ContainsKey("id_documento"))
                {
                    objTemp.Add("id_documento", p_int_idDocumento);
                }

                // Checks the element against the "doc_itemDocumento" definition and fills
                // doc_itemDocumento_o; any text returned is a validation error.
                msj = new Miscelanea().f_str_validarJSONObjeto(objTemp, "doc_itemDocumento", ref doc_itemDocumento_o);

                doc_itemDocumento = (doc_itemDocumento)doc_itemDocumento_o;

                // A validation error stops the loop and is returned as it is.
                if (msj == "")
                {
                    // Seventeen arguments with int ids pick the private overload. It computes the
                    // totals and saves without looking up identifiers. The item ids travel as
                    // strings and are parsed back there.
                    msj = f_str_agregarDetalleDocumentoPlaneado(
                        doc_itemDocumento.a_str_itemDocumento,
                        doc_itemDocumento.a_str_itemDocumento_codigo,
                        doc_itemDocumento.a_int_id_catalogo, p_int_idDocumento,
                        doc_itemDocumento.a_int_id_bodega,
                        doc_itemDocumento.a_int_id_centroCosto,
                        doc_itemDocumento.a_int_id_incoterm,
                        doc_itemDocumento.a_str_detalle,
                        doc_itemDocumento.a_int_id_itemDocumento.ToString(),
                        doc_itemDocumento.a_int_id_itemDocumento_superior.ToString(),
                        doc_itemDocumento.a_bol_costear,
                        doc_itemDocumento.a_bol_esUrgente,
                        doc_itemDocumento.a_dbl_cantidadPlaneado,
                        doc_itemDocumento.a_dbl_valorUnitarioPlaneado,
                        doc_itemDocumento.a_dbl_porcdto,
                        doc_itemDocumento.a_dbl_porciva,
                        false
                    );

                    if (msj != "")
                    {
                        // The save message is replaced by one that names the catalog code, read by
                        // loading the catalog by its id.
                        return msj = "error|No se pudo agregar, id_catalogo: " + new cat_catalogo(doc_itemDocumento.a_int_id_catalogo, idUsuarioActual).a_str_catalogo_codigo;
                    }
                }
                else
                {
                    return msj;
                }
            }

            return msj;
        }

        /// <summary>
        /// Builds the field list for a subtype. It looks up the parent type code of the subtype,
        /// turns each "documento_" in it into "documento.", asks Miscelanea for the matching
        /// fields, and adds the subtype's attributes under "atributos". For example "documento_x"
        /// becomes "documento.x". An unknown subtype leaves the code empty, and
        /// f_job_consultarCampos is still called with it.
        /// </summary>
        protected JObject f_job_listarCamposXSubtipoDocumento(int p_int_idSubtipoDocumento, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos)
        {
            var atributo = FabricaAtributo.f_obj_obtenerAtributo(idUsuarioActual, eid, uid);
            string codigoTipoDocumento = string.Empty;

            // Only the first row is read; the alias makes the code readable as
            // "tipoDocumento_codigo".
            var dtt_subtipodocumento = consultaBD.f_dtt_datosXtabla("view_doc_subtipoDocumento", "id = " + p_int_idSubtipoDocumento.ToString(), "id_tipoDocumento, doc_tipoDocumento_tipoDocumento_codigo tipoDocumento_codigo", eid);
            if (dtt_subtipodocumento.Rows.Count > 0)
            {
                codigoTipoDocumento = dtt_subtipodocumento.Rows[0]["tipoDocumento_codigo"].ToString().Replace("documento_", "documento.");
            }

            var miscelanea = new Miscelanea(idUsuarioActual, eid, uid);
            JObject job_camposCoincidentes = miscelanea.f_job_consultarCampos(codigoTipoDocumento, p_lst_filtrosDinamicos);
            // JObject.Add throws if the returned object already holds an "atributos" key.
            job_camposCoincidentes.Add("atributos", atributo.f_jar_listarAtributosXSubtipoDocumento(p_int_idSubtipoDocumento, p_lst_filtrosDinamicos));
            return job_camposCoincidentes;
        }

        /// <summary>
        /// Convenience overload that never adds a comment row.
        /// </summary>
        private string f_str_agregarHistorico(doc_documento p_obj_documento, int p_int_idEstado, string p_eid, string p_uid, int p_int_idUsuario, string p_str_notas)
        {
            return f_str_agregarHistorico(p_obj_documento, p_int_idEstado, p_eid, p_uid, p_int_idUsuario, p_str_notas, false);

        }

        /// <summary>
        /// Inserts a state-history row and, when p_bol_comentario is set and notes are not empty,
        /// also a closed comment for the same document. The stored note is cut to 200 characters,
        /// but the comment keeps the full text: a 250-character note gives 200 in history and 250
        /// in the comment. The comment is inserted even if the history insert failed, and its
        /// message then replaces the first one.
        /// </summary>
        protected string f_str_agregarHistorico(doc_documento p_obj_documento, int p_int_idEstado, string p_eid, string p_uid, int p_int_idUsuario, string p_str_notas, bool p_bol_comentario)
        {
            string msj = "";
            string nota = "";

            doc_documento_estadoTipoDocumento estadoDocumento = new doc_documento_estadoTipoDocumento(p_int_idUsuario);

            // p_str_notas must not be null, since its Length is read first.
            if (p_str_notas.Length > 200)
            {
                nota = p_str_notas.Substring(0, 200);
            }
            else
            {
                nota = p_str_notas;
            }

            estadoDocumento.a_int_id_documento = p_obj_documento.a_int_id;
            estadoDocumento.a_int_id_estadoTipoDocumento = p_int_idEstado;
            // The motive comes from the document object, not from a parameter, so it must already
            // be set on p_obj_documento.
            estadoDocumento.a_int_id_motivoestado = p_obj_documento.a_int_id_motivoestado;
            estadoDocumento.a_str_notas = nota;
            msj = estadoDocumento.f_strInsertar(p_uid, p_eid);

            if (p_bol_comentario)
            {
                if (p_str_notas != "")
                {
                    var par_ent_comentario = new doc_documentoComentario(p_int_idUsuario);

                    // The comment is stored as closed and with no reminder.
                    par_ent_comentario.a_bol_cerrada = true;
                    par_ent_comentario.a_bol_recordar = false;
                    par_ent_comentario.a_int_id_documento = p_obj_documento.a_int_id;

                    string motivoEstado = "";

                    // A motive id of 0 or less leaves the title as the state name alone; otherwise
                    // the motive name follows in parentheses.
                    if (p_obj_documento.a_int_id_motivoestado > 0)
                    {
                        motivoEstado = "(" + new doc_motivoestado(p_obj_documento.a_int_id_motivoestado, p_int_idUsuario).a_str_motivoestado + ")";
                    }

                    par_ent_comentario.a_str_documentoComentario = new doc_estadoTipoDocumento(p_int_idEstado, p_int_idUsuario).a_str_estadoTipoDocumento + motivoEstado;
                    par_ent_comentario.a_str_comentario = p_str_notas;
                    msj = par_ent_comentario.f_strInsertar(p_uid, p_eid);
                }
            }

            return msj;
        }

        /// <summary>
        /// Turns each text identifier into an id through its own lookup object, then calls the
        /// int-based overload. The document uses this class's f_int_obtenerID, which gives 0 for
        /// text with no dash or no match. The int.Parse calls below read back values that were just
        /// formatted from ints, so they cannot fail.
        /// </summary>
        private string agregarDetalleDocumentoPlaneado(string itemDocumento, string itemDocumento_codigo, string catalogo, string documento, string bodega, string centroCosto, string incoterm, string detalle, string id_itemDocumento, string id_itemDocumento_superior, bool costear, bool esUrgente, double cantidadPlaneado, double valorUnitarioPlaneado, double porcdto, double porciva)
        {
            InterpreteId obj_catalogo = new Catalogo(idUsuarioActual, eid);
            InterpreteId obj_bodega = new Bodega(idUsuarioActual, eid);
            InterpreteId obj_centroCosto = new CentroCosto(idUsuarioActual, eid);
            Incoterm obj_incoterm = new Incoterm(idUsuarioActual, eid);

            catalogo = obj_catalogo.f_int_obtenerID(catalogo).ToString();
            bodega = obj_bodega.f_int_obtenerID(bodega).ToString();
            centroCosto = obj_centroCosto.f_int_obtenerID(centroCosto).ToString();
            incoterm = obj_incoterm.f_int_obtenerID(incoterm).ToString();
            documento = f_int_obtenerID(documento).ToString();

            return f_str_agregarDetalleDocumentoPlaneado(itemDocumento, itemDocumento_codigo, int.Parse(catalogo), int.Parse(documento), int.Parse(bodega), int.Parse(centroCosto), int.Parse(incoterm), detalle, id_itemDocumento, id_itemDocumento_superior, costear, esUrgente, cantidadPlaneado, valorUnitarioPlaneado, porcdto, porciva, false);
        }

        /// <summary>
        /// Fills a new item and saves it. An empty name falls back to the catalog name. Warehouse,
        /// cost center and incoterm are set only when greater than -1, so -1 leaves them unset
        /// while 0 is still assigned. The subtotal is quantity times unit value, less the discount
        /// percent. Tax is taken on the discounted subtotal, and the total adds the two. For
        /// example 2 × 50 = 100, less 10% = 90, 19% tax = 17.1, total 107.1.
        /// </summary>
        private string f_str_agregarDetalleDocumentoPlaneado(string itemDocumento, string itemDocumento_codigo, int catalogo, int documento, int bodega, int centroCosto, int incoterm, string detalle, string id_itemDocumento, string id_itemDocumento_superior, bool costear, bool esUrgente, double cantidadPlaneado, double valorUnitarioPlaneado, double porcdto, double porciva, bool a)
        {
            // --------- OBJETOS ------------//
            doc_itemDocumento item = new doc_itemDocumento(idUsuarioActual);

            // Si es pasado como parámetro, documento ya está en el identificador.
            item.a_int_id_documento = documento;

            // Loaded even when a name is given, because its name is only needed as the fallback.
            cat_catalogo catalogoEntidad = new cat_catalogo(catalogo, idUsuarioActual);

            // --------- PROPIEDADES ------------//
            if (!string.IsNullOrEmpty(itemDocumento))
            {
                item.a_str_itemDocumento = itemDocumento;
            }
            else
            {
                item.a_str_itemDocumento = catalogoEntidad.a_str_catalogo;
            }

            item.a_str_itemDocumento_codigo = itemDocumento_codigo;

            item.a_int_id_catalogo = catalogo;

            if (bodega > -1)
            {
                item.a_int_id_bodega = bodega;
            }

            if (centroCosto > -1)
            {
                item.a_int_id_centroCosto = centroCosto;
            }

            if (incoterm > -1)
            {
                item.a_int_id_incoterm = incoterm;
            }

            // int.Parse throws FormatException for non-numeric text. The JSON path always passes
            // formatted ints.
            item.a_int_id_itemDocumento = int.Parse(id_itemDocumento);
            item.a_int_id_itemDocumento_superior = int.Parse(id_itemDocumento_superior);

            item.a_str_detalle = detalle;
            item.a_bol_costear = costear;
            item.a_bol_esUrgente = esUrgente;

            item.a_dbl_cantidadPlaneado = cantidadPlaneado;
            item.a_dbl_valorUnitarioPlaneado = valorUnitarioPlaneado;
            item.a_dbl_porcdto = porcdto;
            item.a_dbl_subtotalPlaneado = item.a_dbl_cantidadPlaneado * item.a_dbl_valorUnitarioPlaneado;
            // Overwrites the gross subtotal with the discounted value, so the tax line below uses
            // the amount after discount.
            item.a_dbl_subtotalPlaneado = item.a_dbl_subtotalPlaneado - (item.a_dbl_subtotalPlaneado * item.a_dbl_porcdto / 100);
            item.a_dbl_porciva = porciva;
            item.a_dbl_ivaPlaneado = item.a_dbl_subtotalPlaneado * item.a_dbl_porciva / 100;
            item.a_dbl_totalPlaneado = item.a_dbl_subtotalPlaneado + item.a_dbl_ivaPlaneado;

            // The item goes by ref, so the save can update it; its message is returned as is.
            return Documento.f_str_guardarItemDocumento(ref item, true, uid.ToString(), eid.ToString(), idUsuarioActual);
        }

        /// <summary>
        /// Picks the initial state id for a new document. Enum value 0 takes the first state, by
        /// order, from the type-state table filtered with id_tipodocumento=0. Any other value takes
        /// the first state linked to that subtype, ordered by state order. For OT types, parameter
        /// pag_documento_aprobar_ot equal to "1" replaces that state with the "APR" state. No
        /// matching rows throws an exception asking to configure states.
        /// </summary>
        protected int f_int_estadoInicial(enu_subtipoDocumento p_enu_subtipo)
        {
            int subTipoDocumento = (int)p_enu_subtipo;

            if (subTipoDocumento == 0)
            {
                DataTable dtt_estadoInicial = doc_estadoTipoDocumento.f_dttdoc_estadoTipoDocumentos("id_tipodocumento=" + subTipoDocumento, "orden", "id", eid);

                if (dtt_estadoInicial.Rows.Count > 0)
                {
                    return (int)dtt_estadoInicial.Rows[0]["id"];
                }
                else
                {
                    throw new Exception("ERROR: configurar estados de los subtipos de documentos");
                }
            }
            else
            {
                DataTable dtt_estadoInicial = doc_estadoTipoDocumento_subtipoDocumento.f_dttdoc_estadoTipoDocumento_subtipoDocumentos("id_subtipodocumento=" + subTipoDocumento, "doc_estadoTipoDocumento_orden", "id_estadoTipoDocumento,doc_subtipoDocumento_id_tipoDocumento as id_tipoDocumento", eid);

                if (dtt_estadoInicial.Rows.Count > 0)
                {
                    // Only the first row's type is checked, so the OT rule depends on the
                    // subtype's own type.
                    if ((enu_tipoDocumento)dtt_estadoInicial.Rows[0]["id_tipoDocumento"] == enu_tipoDocumento.ot)
                    {
                        //AQUI OTS//
                        if (Aplicacion.f_str_parametroGeneral(enu_config.pag_documento_aprobar_ot.ToString(), "ots", eid) == "1")
                        {
                            // f_int_estadoDocumento gives 0 when no "APR" state exists for OT, so
                            // this can return 0.
                            return f_int_estadoDocumento("APR", enu_tipoDocumento.ot);
                        }
                        else
                        {
                            return (int)dtt_estadoInicial.Rows[0]["id_estadoTipoDocumento"];
                        }
                    }
                    else
                    {
                        return (int)dtt_estadoInicial.Rows[0]["id_estadoTipoDocumento"];
                    }
                }
                else
                {
                    throw new Exception("ERROR: configurar estados de los subtipos de documentos");
                }
            }
        }

        /// <summary>
        /// Unlike f_int_estadoInicial, this reads the destination state column, ordered by
        /// destination order, and returns null when the subtype has no links instead of throwing.
        /// </summary>
        public doc_estadoTipoDocumento f_obj_obtenerEstadoInicial(int p_int_idSubTipoDocumento)
        {
            DataTable dtt_resultadosEstadoInicial = doc_estadoTipoDocumento_subtipoDocumento.f_dttdoc_estadoTipoDocumento_subtipoDocumentos(string.Format("id_subtipodocumento = {0}", p_int_idSubTipoDocumento), "doc_estadoTipoDocumento_destino_orden", "id_estadoTipoDocumento_destino", eid);

            if (dtt_resultadosEstadoInicial.Rows.Count == 0)
            {
                return null;
            }

            return new doc_estadoTipoDocumento((int)dtt_resultadosEstadoInicial.Rows[0]["id_estadoTipoDocumento_destino"], idUsuarioActual);
        }

        /// <summary>
        /// True when at least one link between the subtype and that state exists; the selected
        /// columns are not used.
        /// </summary>
        protected bool f_bol_esEstadoSubtipoDocumentoAsociados(int p_int_idSubtipoDocumento, int p_int_idEstadoTipoDocumento)
        {
            DataTable dtt_estadoInicial = doc_estadoTipoDocumento_subtipoDocumento.f_dttdoc_estadoTipoDocumento_subtipoDocumentos(string.Format("id_subtipodocumento = {0} and id_estadoTipoDocumento = {1}", p_int_idSubtipoDocumento, p_int_idEstadoTipoDocumento), "doc_estadoTipoDocumento_orden", "id_estadoTipoDocumento,doc_subtipoDocumento_id_tipoDocumento as id_tipoDocumento", eid);

            if (dtt_estadoInicial.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the document flow from an origin subtype and state to a destination type. The
        /// order argument is empty, so with several matches the row taken is the first one the
        /// query returns. Null means no flow is set up.
        /// </summary>
        protected doc_flujoDocumento f_obj_obtenerFlujoDocumentoXOrigen(int p_int_idSubTipoDocumentoOrigen, int p_int_idEstadoTipoDocumentoOrigen, enu_tipoDocumento p_enu_tipoDocumentoDestino)
        {
            DataTable dtt_resultados = doc_flujoDocumento.f_dttdoc_flujoDocumentos(string.Format("id_subtipoDocumento_origen = {0} and ", p_int_idSubTipoDocumentoOrigen) + string.Format("id_estadoTipoDocumento_origen = {0} and ", p_int_idEstadoTipoDocumentoOrigen) + string.Format("doc_subtipoDocumento_destino_id_tipoDocumento = {0}", ((int)p_enu_tipoDocumentoDestino)), "", "id", eid);

            if (dtt_resultados.Rows.Count == 0)
            {
                return null;
            }

            return new doc_flujoDocumento((int)dtt_resultados.Rows[0]["id"], idUsuarioActual);
        }

        /// <summary>
        /// Single quotes are doubled so the code stays inside the SQL literal. A null code formats
        /// as an empty string. Returns null when nothing matches that code and type.
        /// </summary>
        protected doc_prioridadDocumento f_obj_obtenerPrioridadDocumento(string p_str_codigoPrioridadDocumento, enu_tipoDocumento p_enu_tipoDocumento)
        {
            string codigoSeguro = p_str_codigoPrioridadDocumento == null ? null : p_str_codigoPrioridadDocumento.Replace("'", "''");
            DataTable dtt_resultados = doc_prioridadDocumento.f_dttdoc_prioridadDocumentos(string.Format("prioridadDocumento_codigo='{0}' and id_tipoDocumento={1}", codigoSeguro, (int)p_enu_tipoDocumento), "", "id", eid);

            if (dtt_resultados.Rows.Count == 0)
            {
                return null;
            }

            return new doc_prioridadDocumento((int)dtt_resultados.Rows[0]["id"], idUsuarioActual);
        }

        /// <summary>
        /// Recomputes executed and planned amounts on the item in place; items with catalog id 0 or
        /// less are left untouched. The planned subtotal also multiplies by a_dbl_cantAuxiliar, so
        /// 3 × 10 × 2 = 60, and an auxiliary quantity of 0 makes it 0. Discount and tax follow as
        /// percents of those subtotals.
        /// </summary>
        protected void fp_subtotales(ref doc_itemDocumento p_obj_itemdocumento, int p_int_idTipoDocumento)
        {
            // The parameter lookup below uses this fixed context when f_bol_tablaMultiempresa says
            // so for "gen_config"; otherwise it uses the item's own context.
            string eidTemp = Aplicacion.f_bol_tablaMultiempresa("gen_config") ? "01" : p_obj_itemdocumento.f_str_getEid();
            bool salidaNegocioConjunto = false;
            doc_documento_cotizacion obj_detalle = null;

            // obj_detalle is loaded only for quotations, and salidaNegocioConjunto can only be
            // true then, so the AIU branch never reads a null obj_detalle.
            if (p_int_idTipoDocumento == (int)enu_tipoDocumento.cotizacion)
            {
                obj_detalle = new doc_documento_cotizacion(p_obj_itemdocumento.a_int_id_documento, idUsuarioActual);
                salidaNegocioConjunto = obj_detalle.a_bol_esAIU;
            }

            if (p_obj_itemdocumento.a_int_id_catalogo > 0)
            {
                p_obj_itemdocumento.a_dbl_subtotalEjecutado = p_obj_itemdocumento.a_dbl_cantidadEjecutado * p_obj_itemdocumento.a_dbl_valorUnitarioEjecutado;
                p_obj_itemdocumento.a_dbl_subtotalPlaneado = p_obj_itemdocumento.a_dbl_cantidadPlaneado * p_obj_itemdocumento.a_dbl_valorUnitarioPlaneado * p_obj_itemdocumento.a_dbl_cantAuxiliar;

                /*
                 * Control para en las salidas por OT no acumular la cantidad y/o nuevos items al tener una descarga parcial NUEVA IUS-#3018 
                 */
                if (new cat_catalogo(p_obj_itemdocumento.a_int_id_catalogo, idUsuarioActual).a_int_id_tipoCatalogo() == (int)enu_tipoItem.Logistico)
                {
                    if (new doc_tipoDocumento(p_int_idTipoDocumento, idUsuarioActual).a_bol_esSalida)
                    {
                        if (Aplicacion.f_str_parametroGeneral(enu_config.doc_ot_cargarentrega_acumulado.ToString(), "ots", eidTemp) == "0")
                        {
                            p_obj_itemdocumento.a_dbl_subtotalEjecutado = p_obj_itemdocumento.a_dbl_valorUnitarioEjecutado;
                            p_obj_itemdocumento.a_dbl_subtotalPlaneado = p_obj_itemdocumento.a_dbl_valorUnitarioPlaneado;
                        }
                    }
                }

                // Discounts are taken from the subtotals before they are reduced on the next
                // lines; the order of these steps matters.
                p_obj_itemdocumento.a_dbl_dtoEjecutado = p_obj_itemdocumento.a_dbl_subtotalEjecutado * p_obj_itemdocumento.a_dbl_porcdto / 100;
                p_obj_itemdocumento.a_dbl_dtoPlaneado = p_obj_itemdocumento.a_dbl_subtotalPlaneado * p_obj_itemdocumento.a_dbl_porcdto / 100;

                p_obj_itemdocumento.a_dbl_subtotalEjecutado = p_obj_itemdocumento.a_dbl_subtotalEjecutado - p_obj_itemdocumento.a_dbl_dtoEjecutado;
                p_obj_itemdocumento.a_dbl_subtotalPlaneado = p_obj_itemdocumento.a_dbl_subtotalPlaneado - p_obj_itemdocumento.a_dbl_dtoPlaneado;
                p_obj_itemdocumento.a_dbl_ivaEjecutado = p_obj_itemdocumento.a_dbl_subtotalEjecutado * p_obj_itemdocumento.a_dbl_porciva / 100;
                p_obj_itemdocumento.a_dbl_ivaPlaneado = p_obj_itemdocumento.a_dbl_subtotalPlaneado * p_obj_itemdocumento.a_dbl_porciva / 100;

                // Normal total is subtotal plus tax. In the AIU case tax is still computed but not
                // added: the total is subtotal × (1 + U% + A% + I%), so 1000 with 5, 10 and 5
                // gives 1200.
                if (!salidaNegocioConjunto)
                {
                    p_obj_itemdocumento.a_dbl_totalEjecutado = p_obj_itemdocumento.a_dbl_subtotalEjecutado + p_obj_itemdocumento.a_dbl_ivaEjecutado;
                    p_obj_itemdocumento.a_dbl_totalPlaneado = p_obj_itemdocumento.a_dbl_subtotalPlaneado + p_obj_itemdocumento.a_dbl_ivaPlaneado;
                }
                else
                {
                    p_obj_itemdocumento.a_dbl_totalEjecutado = p_obj_itemdocumento.a_dbl_subtotalEjecutado + (p_obj_itemdocumento.a_dbl_subtotalEjecutado * (obj_detalle.a_dbl_procentajeU / 100)) +
                    (p_obj_itemdocumento.a_dbl_subtotalEjecutado * (obj_detalle.a_dbl_procentajeA / 100)) +
                    (p_obj_itemdocumento.a_dbl_subtotalEjecutado * (obj_detalle.a_dbl_procentajeI / 100));

                    p_obj_itemdocumento.a_dbl_totalPlaneado = p_obj_itemdocumento.a_dbl_subtotalPlaneado + (p_obj_itemdocumento.a_dbl_subtotalPlaneado * (obj_detalle.a_dbl_procentajeU / 100)) +
                   (p_obj_itemdocumento.a_dbl_subtotalPlaneado * (obj_detalle.a_dbl_procentajeA / 100)) +
                   (p_obj_itemdocumento.a_dbl_subtotalPlaneado * (obj_detalle.a_dbl_procentajeI / 100));
                }
            }
        }

        /// <summary>
        /// Chooses the replication mode by item kind: activities use
        /// p_int_replicarItemsActividades, other items use p_int_replicarItems. With a
        /// preliquidation type, ejecutadosYplaneados and ejecutadosAplaneados go to
        /// f_planeadoAPlaneado and any other mode goes to f_ejecutadoAPlaneado. With none,
        /// planeadosAejecutados goes to f_ejecutadoAPlaneado, ejecutadosAplaneados to
        /// f_planeadoAPlaneado, and other modes leave the item unchanged.
        /// </summary>
        protected void fp_actualizarEjecutadosYPlaneados(ref doc_itemDocumento p_obj_itemDocumento, enu_replicarItems p_int_replicarItems, enu_replicarItems p_int_replicarItemsActividades, enu_tipoPreliquidacion p_tipoPreliquidacion, double p_dbl_trm, bool p_bol_modificarCantidades)
        {
            enu_replicarItems par_int_replicarItems;

            // The item goes by ref into the activity check.
            if (Catalogo.f_bol_esActividad(ref p_obj_itemDocumento))
            {
                par_int_replicarItems = p_int_replicarItemsActividades;
            }
            else
            {
                par_int_replicarItems = p_int_replicarItems;
            }

            if (p_tipoPreliquidacion != enu_tipoPreliquidacion.ninguna)
            {
                if (par_int_replicarItems == enu_replicarItems.ejecutadosYplaneados)
                {
                    f_planeadoAPlaneado(ref p_obj_itemDocumento, p_tipoPreliquidacion, p_dbl_trm, p_bol_modificarCantidades);
                }
                else if (par_int_replicarItems == enu_replicarItems.ejecutadosAplaneados)
                {
                    f_planeadoAPlaneado(ref p_obj_itemDocumento, p_tipoPreliquidacion, p_dbl_trm, p_bol_modificarCantidades);
                }
                else {
                    f_ejecutadoAPlaneado(ref p_obj_itemDocumento, p_tipoPreliquidacion, p_dbl_trm, p_bol_modificarCantidades);
                }
            }
            else
            {
                if (par_int_replicarItems == enu_replicarItems.planeadosAejecutados)
                {
                    f_ejecutadoAPlaneado(ref p_obj_itemDocumento, p_tipoPreliquidacion, p_dbl_trm, p_bol_modificarCantidades);
                }
                else if (par_int_replicarItems == enu_replicarItems.ejecutadosAplaneados)
                {
                    f_planeadoAPlaneado(ref p_obj_itemDocumento, p_tipoPreliquidacion, p_dbl_trm, p_bol_modificarCantidades);
                }
            }
        }

        /// <summary>
        /// Copies executed values into planned ones, then clears the executed fields. Cost is
        /// copied except for distributor and manufacturer, and quantity only when
        /// p_bol_modificarCantidades is set. Subtotal and total are scaled by the percent that
        /// matches the preliquidation type; with the cliente type at 40%, an executed subtotal of
        /// 500 becomes 200. Any type not named here leaves planned subtotal and total as they were.
        /// Discount and tax are copied without scaling.
        /// </summary>
        private void f_ejecutadoAPlaneado(ref doc_itemDocumento p_item, enu_tipoPreliquidacion p_tipoPreliquidacion, double p_dbl_trm, bool p_bol_modificarCantidades)
        {
            if (p_tipoPreliquidacion != enu_tipoPreliquidacion.distribuidor && p_tipoPreliquidacion != enu_tipoPreliquidacion.fabricante)
            {
                p_item.a_dbl_costoPlaneado = p_item.a_dbl_costoEjecutado;
            }

            if (p_bol_modificarCantidades)
            {
                p_item.a_dbl_cantidadPlaneado = p_item.a_dbl_cantidadEjecutado;
            }

            if (p_tipoPreliquidacion == enu_tipoPreliquidacion.ninguna)
            {
                p_item.a_dbl_subtotalPlaneado = p_item.a_dbl_subtotalEjecutado;
                p_item.a_dbl_totalPlaneado = p_item.a_dbl_totalEjecutado;
            }

            if (p_tipoPreliquidacion == enu_tipoPreliquidacion.cliente)
            {
                p_item.a_dbl_subtotalPlaneado = p_item.a_dbl_subtotalEjecutado * (p_item.a_dbl_porcentajeCliente / 100);
                p_item.a_dbl_totalPlaneado = p_item.a_dbl_totalEjecutado * (p_item.a_dbl_porcentajeCliente / 100);
            }

            if (p_tipoPreliquidacion == enu_tipoPreliquidacion.distribuidor)
            {
                p_item.a_dbl_subtotalPlaneado = p_item.a_dbl_subtotalEjecutado * (p_item.a_dbl_porcentajeDistribuidor / 100);
                p_item.a_dbl_totalPlaneado = p_item.a_dbl_totalEjecutado * (p_item.a_dbl_porcentajeDistribuidor / 100);
            }

            if (p_tipoPreliquidacion == enu_tipoPreliquidacion.fabricante)
            {
                p_item.a_dbl_subtotalPlaneado = p_item.a_dbl_subtotalEjecutado * (p_item.a_dbl_porcentajeFabricante / 100);
                p_item.a_dbl_totalPlaneado = p_item.a_dbl_totalEjecutado * (p_item.a_dbl_porcentajeFabricante / 100);
            }

            p_item.a_dbl_dtoPlaneado = p_item.a_dbl_dtoEjecutado;
            p_item.a_dbl_ivaPlaneado = p_item.a_dbl_ivaEjecutado;

            // A positive exchange rate multiplies the unit value; 0 or less copies it unchanged.
            if (p_dbl_trm > 0)
            {
                p_item.a_dbl_valorUnitarioPlaneado = p_item.a_dbl_valorUnitarioEjecutado * p_dbl_trm;
            }
            else {
                p_item.a_dbl_valorUnitarioPlaneado = p_item.a_dbl_valorUnitarioEjecutado;
            }

            // Must run last, because every copy above reads the executed fields.
            f_limpiarEjecutadoEnItem(ref p_item);//luego de asignar limpiar
        }

        /// <summary>
        /// Keeps the planned amounts, converts them with the exchange rate, and then clears the
        /// executed fields. When a tempario row is linked to the item or its parent, totals and
        /// subtotals are scaled by the preliquidation percent and the rate, and tax by the rate.
        /// For example 10 × 50% × 4000 = 20000. Without such a row only the planned unit value is
        /// multiplied. A rate of 0 or less skips conversion.
        /// </summary>
        private void f_planeadoAPlaneado(ref doc_itemDocumento p_item, enu_tipoPreliquidacion p_tipoPreliquidacion, double p_dbl_trm, bool p_bol_modificarCantidades)
        {
            // The id>0 guards keep an item id or parent id of 0 from matching rows. The column
            // name is bracketed because it contains a dot.
            DataTable dtt_tempario = consultaBD.f_dtt_datosXtabla("doc_documento_catalogo_tempario", "(id_itemDocumento>0 and id_itemDocumento=" + p_item.a_int_id + ")or(id_itemDocumento>0 and id_itemDocumento=" + p_item.a_int_id_itemDocumento_superior + ")", "[id_catalogo.tempario]", eid);

            cat_catalogo l_catalogo = null;

            if (p_dbl_trm > 0)
            {
                if (dtt_tempario.Rows.Count > 0)
                {
                    if (p_tipoPreliquidacion == enu_tipoPreliquidacion.ninguna)
                    {
                        p_item.a_dbl_totalPlaneado = p_item.a_dbl_totalPlaneado * p_dbl_trm;
                        p_item.a_dbl_subtotalPlaneado = p_item.a_dbl_subtotalPlaneado * p_dbl_trm;
                    }

                    if (p_tipoPreliquidacion == enu_tipoPreliquidacion.cliente)
                    {
                        p_item.a_dbl_totalPlaneado = (p_item.a_dbl_totalPlaneado * (p_item.a_dbl_porcentajeCliente / 100)) * p_dbl_trm;
                        p_item.a_dbl_subtotalPlaneado = (p_item.a_dbl_subtotalPlaneado * (p_item.a_dbl_porcentajeCliente / 100)) * p_dbl_trm;
                    }

                    if (p_tipoPreliquidacion == enu_tipoPreliquidacion.distribuidor)
                    {
                        p_item.a_dbl_totalPlaneado = (p_item.a_dbl_totalPlaneado * (p_item.a_dbl_porcentajeDistribuidor / 100)) * p_dbl_trm;
                        p_item.a_dbl_subtotalPlaneado = (p_item.a_dbl_subtotalPlaneado * (p_item.a_dbl_porcentajeDistribuidor / 100)) * p_dbl_trm;
                    }
                    if (p_tipoPreliquidacion == enu_tipoPreliquidacion.fabricante)
                    {
                        p_item.a_dbl_totalPlaneado = (p_item.a_dbl_totalPlaneado * (p_item.a_dbl_porcentajeFabricante / 100)) * p_dbl_trm;
                        p_item.a_dbl_subtotalPlaneado = (p_item.a_dbl_subtotalPlaneado * (p_item.a_dbl_porcentajeFabricante / 100)) * p_dbl_trm;
                    }

                    p_item.a_dbl_ivaPlaneado = p_item.a_dbl_ivaPlaneado * p_dbl_trm;
                }
                else {
                    p_item.a_dbl_valorUnitarioPlaneado = p_item.a_dbl_valorUnitarioPlaneado * p_dbl_trm;
                }
            }

            if (dtt_tempario.Rows.Count > 0)
            {
                // With several tempario rows, only the first one's catalog is used.
                l_catalogo = new cat_catalogo(int.Parse(dtt_tempario.Rows[0]["id_catalogo.tempario"].ToString()), idUsuarioActual);
            }
            else {
                l_catalogo = new cat_catalogo(p_item.a_int_id_catalogo, idUsuarioActual);
            }

            cat_tipoCatalogo _tipoCatalogo = new cat_tipoCatalogo(l_catalogo.a_int_id_tipoCatalogo(), idUsuarioActual);

            // The executed quantity is carried over only when no planned quantity exists, the
            // catalog type does not affect inventory, and p_bol_modificarCantidades is set.
            if (p_item.a_dbl_cantidadPlaneado == 0 && !_tipoCatalogo.a_bol_afectaInventario)
            {
                if (p_bol_modificarCantidades)
                {
                    p_item.a_dbl_cantidadPlaneado = p_item.a_dbl_cantidadEjecutado;
                }
            }

            // Executed amounts are cleared here even though none were copied, so only the quantity
            // can survive, through the step above.
            f_limpiarEjecutadoEnItem(ref p_item);//luego de asignar limpiar
        }

        /// <summary>
        /// Resets all seven executed fields to 0; the planned fields are not touched.
        /// </summary>
        private void f_limpiarEjecutadoEnItem(ref doc_itemDocumento p_item)
        {
            p_item.a_dbl_cantidadEjecutado = 0;
            p_item.a_dbl_costoEjecutado = 0;
            p_item.a_dbl_dtoEjecutado = 0;
            p_item.a_dbl_ivaEjecutado = 0;
            p_item.a_dbl_subtotalEjecutado = 0;
            p_item.a_dbl_totalEjecutado = 0;
            p_item.a_dbl_valorUnitarioEjecutado = 0;
        }

        /// <summary>
        /// Mirror of f_limpiarEjecutadoEnItem for the seven planned fields.
        /// </summary>
        private void f_limpiarPlaneadoEnItem(ref doc_itemDocumento p_item)
        {
            p_item.a_dbl_cantidadPlaneado = 0;
            p_item.a_dbl_costoPlaneado = 0;
            p_item.a_dbl_dtoPlaneado = 0;
            p_item.a_dbl_ivaPlaneado = 0;
            p_item.a_dbl_subtotalPlaneado = 0;
            p_item.a_dbl_totalPlaneado = 0;
            p_item.a_dbl_valorUnitarioPlaneado = 0;
        }

        /// <summary>
        /// Returns the id of the state with that code for the document type, or 0 when none exists.
        /// Quotes are doubled as in the other code lookups.
        /// </summary>
        private int f_int_estadoDocumento(string p_str_codigo, enu_tipoDocumento p_int_id_tipoDocumento)
        {
            string codigoSeguro = p_str_codigo == null ? null : p_str_codigo.Replace("'", "''");
            DataTable dttEstadoDocumento = doc_estadoTipoDocumento.f_dttdoc_estadoTipoDocumentos("id_tipoDocumento=" + (int)p_int_id_tipoDocumento + " and estadoTipoDocumento_codigo='" + codigoSeguro + "'", "", "id", eid);

            if (dttEstadoDocumento.Rows.Count > 0)
            {
                return (int)dttEstadoDocumento.Rows[0]["id"];
            }

            return 0;
        }

        /// <summary>
        /// Adds the priority's response time, in hours, to the given date; for example 24 gives the
        /// same time on the next day.
        /// </summary>
        protected DateTime f_dat_fechaLimite(int p_int_idPrioridad, DateTime p_dat_fecha, int p_int_idUsuario)
        {
            var prioridad = new doc_prioridadDocumento(p_int_idPrioridad, p_int_idUsuario);
            return p_dat_fecha.AddHours(prioridad.a_int_tiempoRespuesta);
        }

        /// <summary>
        /// Same lookup as f_obj_obtenerPrioridadDocumento, but it returns the id or 0 instead of an
        /// object; a null code concatenates as empty text.
        /// </summary>
        protected int f_int_obtenerPrioridadDocumento(enu_tipoDocumento idTipoDocumento, string codigo)
        {
            string codigoSeguro = codigo == null ? null : codigo.Replace("'", "''");
            DataTable dt = consultaBD.f_dtt_datosXtabla("doc_prioridadDocumento", "id_tipoDocumento=" + (int)idTipoDocumento + " AND prioridadDocumento_codigo='" + codigoSeguro + "'", "id", eid);

            if (dt.Rows.Count > 0)
            {
                return (int)dt.Rows[0]["id"];
            }

            return 0;
        }

        /// <summary>
        /// Resolves "prefix-number" to a document id. "ABC-15" queries prefix "ABC" and number 15.
        /// Text with no dash, a non-numeric number part, or no match returns 0. Only the first two
        /// dash parts are read, so "A-B-7" tries "B" as the number and returns 0. A null identifier
        /// throws.
        /// </summary>
        public int f_int_obtenerID(string identificador)
        {
            if (identificador.Contains("-"))
            {
                string prefijo = identificador.Split("-".ToCharArray())[0].Trim();
                string numero = identificador.Split("-".ToCharArray())[1].Trim();

                long numeroDocumento;
                if (!long.TryParse(numero, out numeroDocumento))
                {
                    return 0;
                }

                var dt = consultaBD.f_dtt_datosXtabla("doc_documento", "prefijo ='" + prefijo.Replace("'", "''") + "' AND documento_numero=" + numeroDocumento, "id", eid);

                if (dt.Rows.Count > 0)
                {
                    return (int)dt.Rows[0]["id"];
                }

                return 0;
            }
            else
            {
                return 0;
            }
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            return "";
        }

        /// <summary>
        /// Each entry must be "prefix-number". Ids come back in whatever order the query returns
        /// them. An empty list produces an empty filter string.
        /// </summary>
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            return Miscelanea.f_lis_tablaALista(new ConsultaBD().f_dtt_datosXtabla("doc_documento", f_str_obtenerfiltroPRENUM(p_lis_identificador), "id"), "id");
        }


        /// <summary>
        /// Returns "prefix-number" text for each id, built in SQL from the prefix and the number
        /// cast to text, with no order given.
        /// </summary>
        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            return Miscelanea.f_lis_tablaALista(new ConsultaBD().f_dtt_datosXtabla("doc_documento", "id in (" + Miscelanea.f_str_arraylistSeparadoporCaracter(p_lis_id) + ")", "prefijo +'-'+ cast(documento_numero as varchar(100)) as 'identificador' "), "identificador");
        }

        /// <summary>
        /// Names the returned tables so callers can use them by name: the first is always
        /// doc_documento, and the second is doc_itemDocumento only when exactly two tables come
        /// back.
        /// </summary>
        public DataSet f_dts_documentosEnviar(string p_str_idSubtipoDocumento, string p_str_idEstadoTipoDocumento)
        {
            DataSet dts_resultado = doc_documento.f_dts_documentosEnviar(p_str_idSubtipoDocumento, p_str_idEstadoTipoDocumento, this.eid, idUsuarioActual);

            if (dts_resultado.Tables.Count >= 1)
            {
                dts_resultado.Tables[0].TableName = "doc_documento";

                if (dts_resultado.Tables.Count == 2)
                {
                    dts_resultado.Tables[1].TableName = "doc_itemDocumento";
                }
            }

            return dts_resultado;
        }


        /// <summary>
        /// Public entry for callers that hold identifiers instead of ids; the private wrapper
        /// resolves them before saving.
        /// </summary>
        public string f_str_agregarDetalleDocumentoPlaneado(string itemDocumento, string itemDocumento_codigo, string catalogo, string documento, string bodega, string centroCosto, string incoterm, string detalle, string id_itemDocumento, string id_itemDocumento_superior, bool costear, bool esUrgente, double cantidadPlaneado, double valorUnitarioPlaneado, double porcdto, double porciva)
        {
            return agregarDetalleDocumentoPlaneado(itemDocumento, itemDocumento_codigo, catalogo, documento, bodega, centroCosto, incoterm, detalle, id_itemDocumento, id_itemDocumento_superior, costear, esUrgente, cantidadPlaneado, valorUnitarioPlaneado, porcdto, porciva);
        }

        /// <summary>
        /// Builds an OR filter from "prefix-number" entries. Each clause is put in front of the
        /// previous ones, so the order comes out reversed, and the leading "or" is then removed.
        /// ["A-1","B-2"] gives the B clause first, then "or" and the A clause. An entry with no
        /// dash throws IndexOutOfRangeException, and a non-string entry fails the cast in the
        /// foreach. An empty list returns "".
        /// </summary>
        private string f_str_obtenerfiltroPRENUM(ArrayList p_arr)
        {
            string result = "";
            foreach (string s in p_arr)
            {
                result = "or  ( prefijo='" + s.Split("-".ToCharArray())[0].Replace("'", "''") + "' and documento_numero='" + s.Split("-".ToCharArray())[1].Replace("'", "''") + "'  )" + result;
            }
            if (!result.Equals(""))
            {
                result = result.Remove(0, 2);
            }
            return result;
        }
    }
}
