/*
 * Creates, updates and looks up terceros (third parties) for the user and company (eid) that each
 * instance keeps and passes on to the catalog lookups and services it builds. Creation starts from
 * JSON in f_str_agregarTerceros. That method resolves the price-list code, validates the JSON into
 * a ter_tercero and hands its fields to fp_str_CrearCliente. fp_str_CrearCliente checks that the
 * tax id is unused, inserts the row, links the price list, and may add a branch and a prospect
 * quotation. f_str_CrearCliente builds that JSON from plain parameters and can add a branch once
 * the tercero exists. Creation answers are "ok|id", or "error|..." or "schema|..." text.
 */
using capadatos;
using capadatos.samm_datos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Web.UI;

namespace renrevan
{
    class Cliente : InterpreteId, Iclientes
    {
        /// <summary>
        /// Company code used to scope the price-list query and the catalog and branch services
        /// built here.
        /// </summary>
        private string eid;
        private string uid;
        /// <summary>
        /// User id given to every entity object and service created by this instance.
        /// </summary>
        private int id_usuarioActual;
        public Cliente(int id_usuarioActual, string eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        public Cliente(int id_usuarioActual, string eid, string uid)
        {
            this.uid = uid;
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {

            throw new NotImplementedException();
        }

        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Identifies a tercero by its tax id (tercero_nit); callers in this class read a result of
        /// 0 as "no such tercero".
        /// </summary>
        public int f_int_obtenerID(string identificador)
        {
            return new ConsultaBD().f_int_buscarValor("tercero_nit", identificador, "ter_tercero");
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }

        public string f_str_agregarTerceros(JObject p_job_tercero, out ter_tercero p_obj_tercero)
        {
            String resultado = "";
            String respuesta = "";
            p_obj_tercero = new ter_tercero(id_usuarioActual);
            String res_listaPrecio = "";
            Boolean p_crearSucursal = false;
            //valida requeridos
            DataView requeridos1 = new DataView(columnas.f_dtt_columnas("cat_listaPrecio"));
            requeridos1.RowFilter = "requerido = 1";
            // A missing token and an empty one are treated alike, so both fall through to the
            // required-column check below.
            if (p_job_tercero.SelectToken("id_listaPrecio") != null && p_job_tercero.SelectToken("id_listaPrecio").ToString() != "")
            {
                // The JSON's id_listaPrecio holds a price-list code, not an id. Apostrophes are
                // doubled so a code like A'B stays inside the quoted filter.
                DataTable dttlista = cat_listaPrecio.f_dttcat_listaPrecios("listaPrecio_codigo = '" + p_job_tercero.SelectToken("id_listaPrecio").ToString().Replace("'", "''") + "'", "", "id", eid);
                if (dttlista.Rows.Count == 0)
                {
                    respuesta = "error|No existe la listaPrecio " + p_job_tercero.SelectToken("id_listaPrecio").ToString();
                }
                if (dttlista.Rows.Count > 0)
                {
                    // Keeps the id of the first matching list as text; fp_str_CrearCliente later
                    // parses it back with Int32.Parse.
                    res_listaPrecio = dttlista.Rows[0]["id"].ToString();
                }
            }
            else
            {
                // Narrows the metadata to the id_listaPrecio column; any remaining row makes the
                // missing value a schema error.
                requeridos1.RowFilter = "requerido = 1 and columna = 'id_listaPrecio'";
                if (requeridos1.ToTable().Rows.Count > 0)
                {
                    respuesta = "schema|Es requerido el campo id_listaPrecio no null/vacio";
                }
            }

            // A price-list error becomes the result, and JSON validation is skipped entirely.
            if (respuesta != "")
            {
                resultado = respuesta;
            }

            if (respuesta == "")
            {
                Miscelanea m = new Miscelanea();
                object tercero = new ter_tercero(id_usuarioActual);
                // The validator takes the target by ref as object, so the ter_tercero is boxed in
                // an object variable and cast back afterwards. An empty answer is taken as
                // success.
                resultado = m.f_str_validarJSONObjeto(p_job_tercero, "ter_tercero", ref tercero);
                p_obj_tercero = (ter_tercero)tercero;
            }
            // crearSucursal is optional. A JSON true gives "True", which bool.Parse accepts, while
            // text such as "si" would throw a FormatException.
            if (p_job_tercero.SelectToken("crearSucursal") != null && p_job_tercero.SelectToken("crearSucursal").ToString() != "")
            {
                p_crearSucursal = bool.Parse(p_job_tercero.SelectToken("crearSucursal").ToString());
            }


            // Runs only when both the price-list check and the validation left no message. The
            // validated ids for zone, status and nature are turned back into codes by loading
            // those rows, and fp_str_CrearCliente turns the codes into ids again; for example,
            // zone id 4 becomes its code and then 4 again. No quotation subtype is passed (0).
            if (resultado == "")
                resultado = fp_str_CrearCliente(p_obj_tercero.a_str_tercero, p_obj_tercero.a_str_tercero_codigo, p_obj_tercero.a_str_tercero_nit,
                    p_obj_tercero.a_str_direccion, p_obj_tercero.a_str_contacto, p_obj_tercero.a_str_telefono, p_obj_tercero.a_str_fax, p_obj_tercero.a_str_email,
                    p_obj_tercero.a_str_website, p_obj_tercero.a_str_representante, p_obj_tercero.a_str_notas, p_obj_tercero.a_str_tercero_nombreCorto,
                    p_obj_tercero.a_bol_esCliente, p_obj_tercero.a_bol_esProveedor, p_obj_tercero.a_bol_esTransportador, p_obj_tercero.a_bol_esFabricante,
                    p_obj_tercero.a_bol_esEmpresaPropia, p_obj_tercero.a_str_clasificacion, (new gen_zona(p_obj_tercero.a_int_id_zona, id_usuarioActual)).a_str_zona_codigo,
                    (new ter_estadoTercero(p_obj_tercero.a_int_id_estadoTercero, id_usuarioActual)).a_str_estadoTercero, res_listaPrecio,
                    (new ter_naturalezaTercero(p_obj_tercero.a_int_id_naturalezaTercero, id_usuarioActual)).a_str_naturalezaTercero, p_obj_tercero.a_bol_esProspecto, 0, id_usuarioActual, eid, p_crearSucursal,
                    p_obj_tercero.a_int_tiempoEntrega, p_obj_tercero.a_int_id_formaPago);
            // Copies the new id onto the out object. For example, "ok|57" gives a_int_id = 57;
            // other answers leave it at its initial value.
            if (resultado.ToLower().StartsWith("ok|"))
                p_obj_tercero.a_int_id = int.Parse(resultado.Substring(3));
            return resultado;
        }

        public string f_str_actualizarTerceros(JObject p_job_tercero, out ter_tercero p_obj_tercero)
        {
            string resultado = "";
            // Precondition: the JSON must contain tercero_nit, because the token is read without a
            // null check. The tax id selects the row to update.
            int id_terceroActualizar = new ConsultaBD().f_int_buscarValor("tercero_nit", p_job_tercero.SelectToken("tercero_nit").ToString(), "ter_tercero");
            if (id_terceroActualizar == 0)
            {
                p_obj_tercero = new ter_tercero(id_usuarioActual);
                return "error|No existe ningun tercero con el tercero_nit: "
                    + p_job_tercero.SelectToken("tercero_nit").ToString();
            }

            // Starts from the stored row of that tercero before the JSON is applied.
            object tercero = new ter_tercero(id_terceroActualizar, id_usuarioActual);
            resultado = new Miscelanea().f_str_validarJSONObjeto(p_job_tercero, "ter_tercero", ref tercero);
            p_obj_tercero = (ter_tercero)tercero;

            if (resultado == "")
                resultado = p_obj_tercero.f_strActualizar(null);

            return resultado;
        }

        /// <summary>
        /// Inserts one tercero from already-resolved values. The zone, status and nature arrive as
        /// codes and are mapped to ids, while the price list arrives as an id string. The answer is
        /// "ok|&lt;tercero id&gt;", or "error|" plus a message.
        /// </summary>
        private string fp_str_CrearCliente(string p_str_tercero, string p_str_tercero_codigo, string p_str_tercero_nit, string p_str_direccion,
            string p_str_contacto, string p_str_telefono, string p_str_fax, string p_str_email, string p_str_website, string p_str_representante,
            string p_str_notas, string p_str_tercero_nombreCorto, bool p_bol_esCliente, bool p_bol_esProveedor, bool p_bol_esTransportador, bool p_bol_esFabricante,
            bool p_bol_esEmpresaPropia, string p_str_clasificacion, string p_str_zona, string p_str_estadoTercero, string p_str_listaPrecio,
            string p_str_naturalezaTercero, Boolean p_bol_esProspecto, int p_int_subtipoCotizacion, int p_int_usuarioactual, string p_str_codigoempresa,
            Boolean p_bool_crearSucursal, int tiempoEntrega, int id_formaPago)
        {
            // The branch service uses this instance's user and company, not the
            // p_int_usuarioactual and p_str_codigoempresa arguments.
            Isucursal sucursalFa = Fabricasucursal.obtenerSucursal(id_usuarioActual, eid);
            string str_respuesta = "";
            ILicencia licenciaFa = FabricaLicencia.f_obj_obtenerLicencia();
            // f_strInsertar assigns a_int_id on this object, which is then used for the price-list
            // link and for the final answer.
            ter_tercero ter_tercero = new ter_tercero(p_int_usuarioactual);
            IDocumentoCotizable documentoFa = FabricaDocumentos.obtenerCotizacion(p_int_usuarioactual, p_str_codigoempresa, licenciaFa.f_str_obtenerLicencia(false));

            doc_subtipoDocumento subtipo_documentDoc = new doc_subtipoDocumento(p_int_subtipoCotizacion, id_usuarioActual);
            int id_zona = new zona(id_usuarioActual, eid).f_int_obtenerID(p_str_zona);
            ter_tercero_listaprecio ListPrecioTer = new ter_tercero_listaprecio(id_usuarioActual);
            int id_estadoTercero = new EstadoTer(id_usuarioActual, eid).f_int_obtenerID(p_str_estadoTercero);
            int id_naturalezaTercero = new NaturalezaTercero(id_usuarioActual, eid).f_int_obtenerID(p_str_naturalezaTercero);
            int id_listapPrecio = new ListaPrecio(id_usuarioActual, eid).f_int_obtenerID(p_str_listaPrecio);


            // Rejects a duplicate tax id before any insert. A null tax id is searched as an empty
            // one, and apostrophes are doubled; for example, O'Neil becomes 'O''Neil'.
            if (fp_dtt_ConsultarCliente("tercero_nit='" + (p_str_tercero_nit ?? "").Replace("'", "''") + "'", "", "").Rows.Count == 0)
            {
                ter_tercero.a_str_tercero = p_str_tercero;
                ter_tercero.a_str_tercero_codigo = p_str_tercero_codigo;
                ter_tercero.a_str_tercero_nit = p_str_tercero_nit;
                ter_tercero.a_str_direccion = p_str_direccion;
                ter_tercero.a_str_contacto = p_str_contacto;
                ter_tercero.a_str_telefono = p_str_telefono;
                ter_tercero.a_str_fax = p_str_fax;
                ter_tercero.a_str_email = p_str_email;
                ter_tercero.a_str_website = p_str_website;
                ter_tercero.a_str_representante = p_str_representante;
                ter_tercero.a_str_notas = p_str_notas;
                ter_tercero.a_str_tercero_nombreCorto = p_str_tercero_nombreCorto;
                ter_tercero.a_bol_esCliente = p_bol_esCliente;
                ter_tercero.a_bol_esProveedor = p_bol_esProveedor;
                ter_tercero.a_bol_esTransportador = p_bol_esTransportador;
                ter_tercero.a_bol_esFabricante = p_bol_esFabricante;
                ter_tercero.a_bol_esEmpresaPropia = p_bol_esEmpresaPropia;
                ter_tercero.a_str_clasificacion = p_str_clasificacion;
                ter_tercero.a_int_id_zona = id_zona;
                ter_tercero.a_int_id_estadoTercero = id_estadoTercero;
                ter_tercero.a_int_id_naturalezaTercero = id_naturalezaTercero;
                ter_tercero.a_int_id_formaPago = id_formaPago;
                ter_tercero.a_int_tiempoEntrega = tiempoEntrega;
                ter_tercero.a_bol_esProspecto = p_bol_esProspecto;


                // An empty answer from the insert is taken as success and lets the following steps
                // run.
                str_respuesta = ter_tercero.f_strInsertar(licenciaFa.f_str_obtenerLicencia(false), p_str_codigoempresa, null);
                // The price-list link is written only after a successful insert and only when a
                // list id was resolved. A non-numeric id would make Int32.Parse throw.
                if (str_respuesta.Equals("") && p_str_listaPrecio != "")
                {
                    ListPrecioTer.a_int_id_listaprecio = Int32.Parse(p_str_listaPrecio);
                    ListPrecioTer.a_int_id_tercero = ter_tercero.a_int_id;
                    str_respuesta = ListPrecioTer.f_strInsertar(licenciaFa.f_str_obtenerLicencia(false), p_str_codigoempresa, null);
                }

                if (str_respuesta.Equals(""))
                {
                    if (p_bool_crearSucursal)
                    {
                        // The branch takes the tercero's name, code, contact data and zone code;
                        // the tax id is read back from the inserted object.
                        str_respuesta = sucursalFa.f_str_crearsucursal(true, p_str_tercero, p_str_tercero_codigo, p_str_contacto, p_str_telefono,
                            p_str_fax, p_str_email, p_str_direccion, false, false, false, ter_tercero.a_str_tercero_nit, p_str_zona, "", "", "", "", "");
                        if (p_bol_esProspecto)
                        {
                            // A quotation is made only for a prospect with a positive subtype. It
                            // is dated now, marked "Prospecto", and its answer replaces the
                            // branch's answer.
                            if (p_int_subtipoCotizacion > 0)
                            {
                                str_respuesta = documentoFa.f_str_crearDocumentoCotizacion("", subtipo_documentDoc.a_str_prefijo,
                                    System.DateTime.Now, System.DateTime.Now, "ALTA",
                                    p_str_tercero_nit, p_str_tercero, "", "", "Prospecto",
                                    p_str_contacto, "", p_str_email, 0, "", "", "", "",
                                    false, 0, 0, 0, 0, 0, 0, "", "");
                            }
                        }
                    }
                }

            }
            else
            {
                // Returns before anything is written, so no price list, branch or quotation is
                // created for a duplicate tax id.
                return "error|el tercero_nit ya existe";
            }

            // Normalises the last step's answer. An empty answer or one starting with "ok|"
            // becomes "ok|<tercero id>"; for example, a branch answer of "ok|12" for tercero 57
            // yields "ok|57". Anything else is prefixed with "error|".
            if (!str_respuesta.Equals(""))
            {
                if (str_respuesta.ToLower().StartsWith("ok|"))
                {
                    str_respuesta = respuesta.ok.ToString() + "|" + ter_tercero.a_int_id.ToString();
                }
                else str_respuesta = "error|" + str_respuesta;
            }
            else
            {
                str_respuesta = respuesta.ok.ToString() + "|" + ter_tercero.a_int_id.ToString();
            }
            return str_respuesta;
        }

        /// <summary>
        /// Passes the arguments to ter_tercero in its (filtro, orden, campos) order, with an empty
        /// company argument.
        /// </summary>
        private DataTable fp_dtt_ConsultarCliente(string filtro, string campos, string orden)
        {
            return (ter_tercero.f_dttter_terceros(filtro, orden, campos, ""));
        }


        /// <summary>
        /// Wraps f_str_agregarTerceros. A branch request is handled here and not passed through the
        /// JSON, and when one is made (only once the tercero was created) its answer replaces the creation result.
        /// </summary>
        public string f_str_CrearCliente(string p_str_tercero, string p_str_tercero_codigo, string p_str_tercero_nit, string p_str_direccion,
            string p_str_contacto, string p_str_telefono, string p_str_fax, string p_str_email, string p_str_website, string p_str_representante,
            string p_str_notas, string p_str_tercero_nombreCorto, bool p_bol_esCliente, bool p_bol_esProveedor, bool p_bol_esTransportador, bool p_bol_esFabricante,
            bool p_bol_esEmpresaPropia, string p_str_clasificacion, string p_str_zona, string p_str_estadoTercero, string p_str_listaPrecio,
            string p_str_naturalezaTercero, Boolean p_bol_esProspecto, int p_int_subtipoCotizacion, int usuarioactual, string codigoempresa,
            Boolean p_crearSucursal)
        {
            string str_respuesta = "";
            JObject jsonCliente = fp_parametrosAjson(p_str_tercero, p_str_tercero_codigo, p_str_tercero_nit, p_str_direccion,
            p_str_contacto, p_str_telefono, p_str_fax, p_str_email, p_str_website, p_str_representante,
            p_str_notas, p_str_tercero_nombreCorto, p_bol_esCliente, p_bol_esProveedor, p_bol_esTransportador, p_bol_esFabricante,
            p_bol_esEmpresaPropia, p_str_clasificacion, p_str_zona, p_str_estadoTercero, p_str_listaPrecio,
            p_str_naturalezaTercero, p_bol_esProspecto);
            ter_tercero idTercero;

            // The JSON has no crearSucursal token, so this creation makes no branch by itself.
            str_respuesta =  f_str_agregarTerceros(jsonCliente, out idTercero);
            
            if (p_crearSucursal && str_respuesta.ToLower().StartsWith("ok|"))
            {
                // The branch is made from the same JSON, for the created tercero: the service is
                // built from the user and eid of the tercero's stored row, not this instance's fields.
                jsonCliente["id_tercero"] = idTercero.a_int_id;
                // Reloads the created tercero from the database so its stored user and eid can be
                // read.
                idTercero = new ter_tercero(idTercero.a_int_id, id_usuarioActual);
                Isucursal sucursalFa = Fabricasucursal.obtenerSucursal(idTercero.f_int_getIdUsuarioModifico(), idTercero.f_str_getEid());
                ter_sucursal p_obj_ter_sucursal;
                // On this path the branch's answer is returned instead of the "ok|<tercero id>"
                // from creation.
                str_respuesta = sucursalFa.f_str_agregarSucursal(jsonCliente, out p_obj_ter_sucursal);
            }

            return str_respuesta;
        }


        /// <summary>
        /// Public access to the same query, with the same argument order as
        /// fp_dtt_ConsultarCliente.
        /// </summary>
        public DataTable f_dtt_ConsultarCliente(string filtro, string campos, string orden)
        {
            return fp_dtt_ConsultarCliente(filtro, campos, orden);
        }

        private JObject fp_parametrosAjson(string p_str_tercero, string p_str_tercero_codigo, string p_str_tercero_nit, string p_str_direccion,
            string p_str_contacto, string p_str_telefono, string p_str_fax, string p_str_email, string p_str_website, string p_str_representante,
            string p_str_notas, string p_str_tercero_nombreCorto, bool p_bol_esCliente, bool p_bol_esProveedor, bool p_bol_esTransportador, bool p_bol_esFabricante,
            bool p_bol_esEmpresaPropia, string p_str_clasificacion, string p_str_zona, string p_str_estadoTercero, string p_str_listaPrecio,
            string p_str_naturalezaTercero, Boolean p_bol_esProspecto)
        {
            // What f_str_agregarTerceros reads: zone, status and nature as ids (it turns them back into
            // codes), the price list as its code. The branch f_str_CrearCliente may make from the
            // same JSON takes the tercero's name and code, as the branch of fp_str_CrearCliente does.
            JObject jsondoc = new JObject
            {
                ["tercero"] = p_str_tercero, ["tercero_codigo"] = p_str_tercero_codigo, ["tercero_nit"] = p_str_tercero_nit,
                ["direccion"] = p_str_direccion, ["contacto"] = p_str_contacto, ["telefono"] = p_str_telefono, ["fax"] = p_str_fax,
                ["email"] = p_str_email, ["website"] = p_str_website, ["representante"] = p_str_representante, ["notas"] = p_str_notas,
                ["tercero_nombreCorto"] = p_str_tercero_nombreCorto, ["esCliente"] = p_bol_esCliente, ["esProveedor"] = p_bol_esProveedor,
                ["esTransportador"] = p_bol_esTransportador, ["esFabricante"] = p_bol_esFabricante, ["esEmpresaPropia"] = p_bol_esEmpresaPropia,
                ["clasificacion"] = p_str_clasificacion, ["id_zona"] = new zona(id_usuarioActual, eid).f_int_obtenerID(p_str_zona),
                ["id_estadoTercero"] = new EstadoTer(id_usuarioActual, eid).f_int_obtenerID(p_str_estadoTercero), ["id_listaPrecio"] = p_str_listaPrecio,
                ["id_naturalezaTercero"] = new NaturalezaTercero(id_usuarioActual, eid).f_int_obtenerID(p_str_naturalezaTercero),
                ["esProspecto"] = p_bol_esProspecto, ["sucursal"] = p_str_tercero, ["sucursal_codigo"] = p_str_tercero_codigo
            };
            return jsondoc;
        }

        /// <summary>
        /// Overwrites the text fields and role flags of tercero id_tercero. Zone, status, nature
        /// and price list on the stored row are not changed here. The answer is "ok|id" or
        /// "fallo|message".
        /// </summary>
        public string f_str_editarCliente(int id_tercero, string p_str_tercero, string p_str_tercero_codigo, string p_str_tercero_nit, string p_str_direccion,
            string p_str_contacto, string p_str_telefono, string p_str_fax, string p_str_email, string p_str_website, string p_str_representante,
            string p_str_notas, string p_str_tercero_nombreCorto, bool p_bol_esCliente, bool p_bol_esProveedor, bool p_bol_esTransportador, bool p_bol_esFabricante,
            bool p_bol_esEmpresaPropia, string p_str_clasificacion, string p_str_zona, string p_str_estadoTercero, string p_str_listaPrecio,
            string p_str_naturalezaTercero, Boolean p_bol_esProspecto, int p_int_subtipoCotizacion, int usuarioactual, string codigoempresa)
        {
            string str_respuesta = "";
            ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();
            // Loads the stored row first, so its id and the fields not assigned below are kept on
            // update.
            ter_tercero ter_tercero = new ter_tercero(id_tercero, id_usuarioActual);

            ter_tercero.a_str_tercero = p_str_tercero;
            ter_tercero.a_str_tercero_codigo = p_str_tercero_codigo;
            ter_tercero.a_str_tercero_nit = p_str_tercero_nit;
            ter_tercero.a_str_direccion = p_str_direccion;
            ter_tercero.a_str_contacto = p_str_contacto;
            ter_tercero.a_str_telefono = p_str_telefono;
            ter_tercero.a_str_fax = p_str_fax;
            ter_tercero.a_str_email = p_str_email;
            ter_tercero.a_str_website = p_str_website;
            ter_tercero.a_str_representante = p_str_representante;
            ter_tercero.a_str_notas = p_str_notas;
            ter_tercero.a_str_tercero_nombreCorto = p_str_tercero_nombreCorto;
            ter_tercero.a_bol_esCliente = p_bol_esCliente;
            ter_tercero.a_bol_esProveedor = p_bol_esProveedor;
            ter_tercero.a_bol_esTransportador = p_bol_esTransportador;
            ter_tercero.a_bol_esFabricante = p_bol_esFabricante;
            ter_tercero.a_bol_esEmpresaPropia = p_bol_esEmpresaPropia;
            ter_tercero.a_str_clasificacion = p_str_clasificacion;
            ter_tercero.a_bol_esProspecto = p_bol_esProspecto;

            str_respuesta = ter_tercero.f_strActualizar(null);
            // An empty update answer means success; any other text is returned after "fallo|", not
            // the "error|" used on creation.
            if (str_respuesta.Equals(""))
                str_respuesta = respuesta.ok.ToString() + "|" + ter_tercero.a_int_id.ToString();
            else str_respuesta = respuesta.fallo.ToString() + "|" + str_respuesta;

            return str_respuesta;
        }
    }
}
