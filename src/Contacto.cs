using capadatos;
using capadatos.samm_datos;
using System;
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
        public string f_str_agregarContacto(string p_str_head_codigo, string p_str_contacto, string p_str_direccion, string p_str_telefono, string p_str_fax, string p_str_email, out tp_contacto p_obj_contacto)
        {
            p_obj_contacto = new tp_contacto(id_usuarioActual);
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
        public string f_str_modificarContacto(string p_str_head_codigo, int id_Contacto, string p_str_contacto, string p_str_direccion, string p_str_telefono, string p_str_fax, string p_str_email, out tp_contacto p_obj_contacto)
        {
            p_obj_contacto = new tp_contacto(id_Contacto, id_usuarioActual);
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
            tp_contacto contacto_tercero = new tp_contacto(p_int_usuarioactual);
            contacto_tercero.a_int_id_tercero = clienteRelacionado.a_int_id;
            contacto_tercero.a_str_contacto = p_str_contacto;
            contacto_tercero.a_str_direccion = p_str_direccion;
            contacto_tercero.a_str_telefono = p_str_telefono;
            contacto_tercero.a_str_fax = p_str_fax;
            contacto_tercero.a_str_email = p_str_email;

            str_respuesta = contacto_tercero.f_strInsertar(FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false), p_str_eid, null);

            // Any "ok|" answer is rebuilt with the new contact id; other non-empty answers are
            // returned without an "error|" prefix.
            if (!str_respuesta.Equals(""))
            {
                if (str_respuesta.ToLower().StartsWith("ok|"))
                    str_respuesta = respuesta.ok.ToString() + "|" + contacto_tercero.a_int_id.ToString();
            }
            return str_respuesta;
        }


    }
}
