using capadatos;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.UI;

namespace renrevan
{
    //clase auxiliar para la fabrica de contacto
    class Contacto : IContacto
    {
        private int id_usuarioActual;
        private string eid;
        public Contacto(int id_usuarioActual, string eid)
        {
            this.id_usuarioActual = id_usuarioActual;
            this.eid = eid;
        }

        /// <summary>
        /// p_str_head_codigo is used as the tercero nit. On an "ok|&lt;id&gt;" answer, the id is
        /// copied into the out contact.
        /// </summary>
        public string f_str_agregarContacto(string p_str_head_codigo, string p_str_contacto, string p_str_direccion, string p_str_telefono, string p_str_fax, string p_str_email, out ter_contacto p_obj_contacto)
        {
            p_obj_contacto = new ter_contacto(id_usuarioActual);
            string respuesta = fp_str_CrearContactoCliente(p_str_head_codigo, p_str_contacto, p_str_direccion, p_str_telefono
                , p_str_fax, p_str_email, id_usuarioActual, eid);

            if (respuesta.ToLower().StartsWith("ok|"))
                p_obj_contacto.a_int_id = int.Parse(respuesta.Substring(3));
            return respuesta;
        }

        /// <summary>
        /// Loads the contact by id and overwrites its fields. p_str_head_codigo is not used, so the
        /// contact keeps its current tercero.
        /// </summary>
        public string f_str_modificarContacto(string p_str_head_codigo, int id_Contacto, string p_str_contacto, string p_str_direccion, string p_str_telefono, string p_str_fax, string p_str_email, out ter_contacto p_obj_contacto)
        {
            p_obj_contacto = new ter_contacto(id_Contacto, id_usuarioActual);
            p_obj_contacto.a_str_contacto = p_str_contacto;
            p_obj_contacto.a_str_direccion = p_str_direccion;
            p_obj_contacto.a_str_telefono = p_str_telefono;
            p_obj_contacto.a_str_fax = p_str_fax;
            p_obj_contacto.a_str_email = p_str_email;
            return p_obj_contacto.f_strActualizar(null);
        }


        public string fp_str_CrearContactoCliente(string p_str_tercero_nit, string p_str_contacto, string p_str_direccion,
            string p_str_telefono, string p_str_fax, string p_str_email, int p_int_usuarioactual, string p_str_eid)
        {
            string str_respuesta = "";
            // An id of 0 means no tercero has this nit, and the contact is not inserted.
            int encontroCliente = new ConsultaBD().f_int_buscarValor("tercero_nit", p_str_tercero_nit, "ter_tercero");
            if (encontroCliente == 0)
                return "error|No se encontro el cliente con el nit: " + p_str_tercero_nit;

            ter_tercero clienteRelacionado = new ter_tercero(encontroCliente, p_int_usuarioactual);
            ter_contacto contacto_tercero = new ter_contacto(p_int_usuarioactual);
            contacto_tercero.a_int_id_tercero = clienteRelacionado.a_int_id;
            contacto_tercero.a_str_contacto = p_str_contacto;
            contacto_tercero.a_str_direccion = p_str_direccion;
            contacto_tercero.a_str_telefono = p_str_telefono;
            contacto_tercero.a_str_fax = p_str_fax;
            contacto_tercero.a_str_email = p_str_email;
            contacto_tercero.a_bol_active = true;

            str_respuesta = contacto_tercero.f_strInsertar(FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false), p_str_eid, null);

            // An empty or "ok|" answer becomes "ok|<new contact id>"; other answers are returned
            // without an "error|" prefix.
            if (str_respuesta.Equals("") || str_respuesta.ToLower().StartsWith("ok|"))
                str_respuesta = respuesta.ok.ToString() + "|" + contacto_tercero.a_int_id.ToString();
            return str_respuesta;
        }

        #region IContacto
        /// <summary>
        /// Inserts an active contact of the third party. The access code, when given, is stored as
        /// its hash and must not be another contact's. Returns "ok|id" or "fallo|mensaje".
        /// </summary>
        public string f_str_InsertarContacto(string p_str_contacto, string p_str_contacto_codigo, string p_str_telefono, string p_str_Fax, string p_str_Email, string p_str_Direccion, string p_str_telefonoMovil, int p_int_id_tercero, int p_int_id_usuario, string p_str_cargo, string p_str_codigoAcceso, int p_int_id_cargoContacto, bool p_bol_accesoActivo)
        {
            ter_contacto t_obj_contacto = new ter_contacto(id_usuarioActual) { a_bol_active = true };
            return fp_str_guardarContacto(t_obj_contacto, p_str_contacto, p_str_contacto_codigo, p_str_telefono, p_str_Fax, p_str_Email, p_str_Direccion, p_str_telefonoMovil,
                p_int_id_tercero, p_int_id_usuario, p_str_cargo, p_str_codigoAcceso, p_int_id_cargoContacto, p_bol_accesoActivo);
        }

        /// <summary>
        /// Overwrites the contact's fields. An empty access code keeps the stored one. Returns
        /// "ok|id" or "fallo|mensaje".
        /// </summary>
        public string f_str_editarContacto(int id_contacto, string p_str_contacto, string p_str_contacto_codigo, string p_str_telefono, string p_str_Fax, string p_str_Email, string p_str_Direccion, string p_str_telefonoMovil, int p_int_id_tercero, int p_int_id_usuario, string p_str_cargo, string p_str_codigoAcceso, int p_int_id_cargoContacto, bool p_bol_accesoActivo)
        {
            ter_contacto t_obj_contacto = new ter_contacto(id_contacto, id_usuarioActual) { a_int_id = id_contacto };
            return fp_str_guardarContacto(t_obj_contacto, p_str_contacto, p_str_contacto_codigo, p_str_telefono, p_str_Fax, p_str_Email, p_str_Direccion, p_str_telefonoMovil,
                p_int_id_tercero, p_int_id_usuario, p_str_cargo, p_str_codigoAcceso, p_int_id_cargoContacto, p_bol_accesoActivo);
        }

        /// <summary>The positions (ter_cargoContacto) of the company.</summary>
        public DataTable f_dtt_ObteberCargo(string filtro, string orden, string campos)
        {
            return ter_cargoContacto.f_dttter_cargoContactos(filtro, orden, campos, eid);
        }

        /// <summary>The id of the contact with the code contacto_codigo, or 0.</summary>
        public int f_int_obtenerID(string Identificador)
        {
            return new ConsultaBD().f_int_buscarValor("contacto_codigo", Identificador, "ter_contacto");
        }

        /// <summary>The contacts of company codigo (all companies when empty).</summary>
        public DataTable f_dttContactos(string filtro, string orden, string campos, string codigo)
        {
            return ter_contacto.f_dttter_contactos(filtro, orden, campos, codigo);
        }

        /// <summary>Activates or deactivates the contact. Returns "ok|id" or "fallo|mensaje".</summary>
        public string f_str_activarDesactivarContacto(int id, bool p_bol_active)
        {
            ter_contacto t_obj_contacto = new ter_contacto(id, id_usuarioActual) { a_int_id = id, a_bol_active = p_bol_active };
            return fp_str_respuesta(t_obj_contacto.f_strActivar(), id);
        }

        /// <summary>
        /// The contacts that can sign the record with their access code: active, with access
        /// active and a code, of the client of document p_int_id, or of the client of a work order
        /// of technical report p_int_id when p_str_tabla is ort_reporteTecnico.
        /// </summary>
        public List<ter_contacto> f_lis_obtenerCodigoContacto(int p_int_id, string p_str_tabla)
        {
            List<ter_contacto> l_lis_retorno = new List<ter_contacto>();
            foreach (DataRow l_contacto in fp_dtt_contactosCodigoAcceso(p_int_id, p_str_tabla).Rows)
                l_lis_retorno.Add(new ter_contacto(Convert.ToInt32(l_contacto["id"]), id_usuarioActual));
            return l_lis_retorno;
        }

        /// <summary>
        /// The id of the contact of f_lis_obtenerCodigoContacto whose access code is
        /// p_str_codigoacceso, or 0.
        /// </summary>
        public int f_int_obtenerContactoporCodigoAcceso(string p_str_codigoacceso, int p_int_id, string p_str_tabla)
        {
            return fp_int_contactoXCodigo(fp_dtt_contactosCodigoAcceso(p_int_id, p_str_tabla), p_str_codigoacceso);
        }

        /// <summary>Whether the record has contacts that can sign it with their access code.</summary>
        public bool f_bol_tieneContactosporCodigoAcceso(int p_int_id, string p_str_tabla)
        {
            return fp_dtt_contactosCodigoAcceso(p_int_id, p_str_tabla).Rows.Count > 0;
        }
        #endregion

        #region FP
        /// <summary>
        /// Sets the fields, checks the columns ter_contacto requires and that the access code is
        /// no other contact's, then inserts (id 0) or updates the contact.
        /// </summary>
        private string fp_str_guardarContacto(ter_contacto p_obj_contacto, string p_str_contacto, string p_str_contacto_codigo, string p_str_telefono, string p_str_Fax, string p_str_Email, string p_str_Direccion, string p_str_telefonoMovil, int p_int_id_tercero, int p_int_id_usuario, string p_str_cargo, string p_str_codigoAcceso, int p_int_id_cargoContacto, bool p_bol_accesoActivo)
        {
            p_obj_contacto.a_str_contacto = p_str_contacto;
            p_obj_contacto.a_str_contacto_codigo = p_str_contacto_codigo;
            p_obj_contacto.a_str_telefono = p_str_telefono;
            p_obj_contacto.a_str_fax = p_str_Fax;
            p_obj_contacto.a_str_email = p_str_Email;
            p_obj_contacto.a_str_direccion = p_str_Direccion;
            p_obj_contacto.a_str_telefonoMovil = p_str_telefonoMovil;
            p_obj_contacto.a_int_id_tercero = p_int_id_tercero;
            p_obj_contacto.a_int_id_usuario = p_int_id_usuario;
            p_obj_contacto.a_str_cargo = p_str_cargo;
            p_obj_contacto.a_int_id_cargoContacto = p_int_id_cargoContacto;
            p_obj_contacto.a_bol_accesoActivo = p_bol_accesoActivo;

            // No JSON to read: only the required columns are checked on the fields set above.
            object t_obj_validado = p_obj_contacto;
            string t_str_mensaje = new Miscelanea().f_str_validarJSONObjeto(new JObject(), "ter_contacto", ref t_obj_validado);
            if (t_str_mensaje.Equals("") && !string.IsNullOrEmpty(p_str_codigoAcceso))
            {
                if (fp_int_contactoXCodigo(ter_contacto.f_dttter_contactosConCodigoAcceso("id <> @p0", eid, p_obj_contacto.a_int_id), p_str_codigoAcceso) > 0)
                    t_str_mensaje = "codigoAccesoExistente";
                else
                    p_obj_contacto.a_str_codigoAcceso = FabricaCriptografia.f_obj_obtenerCriptografia().f_str_crearHASH(p_str_codigoAcceso);
            }
            if (t_str_mensaje.Equals(""))
                t_str_mensaje = p_obj_contacto.a_int_id == 0
                    ? p_obj_contacto.f_strInsertar(FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false), eid)
                    : p_obj_contacto.f_strActualizar();
            return fp_str_respuesta(t_str_mensaje, p_obj_contacto.a_int_id);
        }

        /// <summary>"ok|id" for an empty message, else "fallo|mensaje".</summary>
        private static string fp_str_respuesta(string p_str_mensaje, int p_int_id)
        {
            return p_str_mensaje.Equals("") ? respuesta.ok.ToString() + "|" + p_int_id.ToString() : respuesta.fallo.ToString() + "|" + p_str_mensaje;
        }

        /// <summary>
        /// id and codigoAcceso of the active contacts with access active and a code, of the client
        /// of document p_int_id or of the work orders of technical report p_int_id.
        /// </summary>
        private DataTable fp_dtt_contactosCodigoAcceso(int p_int_id, string p_str_tabla)
        {
            string l_str_documentos = "ort_reporteTecnico".Equals(p_str_tabla, StringComparison.OrdinalIgnoreCase)
                ? "id in (select [id_documento.ot] from ort_programacion where id_reporteTecnico = @p0)"
                : "id = @p0";
            return ter_contacto.f_dttter_contactosConCodigoAcceso("active = 1 and accesoActivo = 1 and id_tercero in (select [id_tercero.cliente] from doc_documento where active = 1 and "
                + l_str_documentos + ")", eid, p_int_id);
        }

        /// <summary>The id of the first row whose codigoAcceso is the hash of the code, or 0.</summary>
        private static int fp_int_contactoXCodigo(DataTable p_dtt_contactos, string p_str_codigoAcceso)
        {
            ICriptografia l_obj_criptografia = FabricaCriptografia.f_obj_obtenerCriptografia();
            foreach (DataRow l_contacto in p_dtt_contactos.Rows)
                if (l_obj_criptografia.f_bol_esIgualTextoHASH(p_str_codigoAcceso, l_contacto["codigoAcceso"].ToString()))
                    return Convert.ToInt32(l_contacto["id"]);
            return 0;
        }
        #endregion


    }
}
