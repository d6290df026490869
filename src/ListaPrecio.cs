/*
 * Creates and updates price lists from JSON and stores their product-price entries. Both public
 * entry points validate the JSON into a cat_listaPrecio object, write it, then pass any
 * "cat_catalogo_listaPrecio" array to a shared helper that inserts or updates each entry. Results
 * are strings: an empty string means success, and other values carry a prefix such as "exist|",
 * "noexist|" or "error|". The out parameter hands the validated object back to the caller even
 * when a later step fails.
 */
using System;
using System.Collections;
using System.Data;
using capadatos;
using samm_datos = capadatos.samm_datos;

using System.Data.SqlClient;
using System.Data.Odbc;
using Newtonsoft.Json.Linq;
namespace renrevan
{
    class ListaPrecio : IListaPrecio, InterpreteId
    {
        #region variables globales
        /// <summary>
        /// Passed to the record queries and to every insert.
        /// </summary>
        private String eid;
        private Int32 id_usuarioActual;
       
        /// <summary>
        /// Set only by the three-argument constructor and passed to inserts, so it stays null when
        /// the two-argument constructor is used.
        /// </summary>
        private string uid;
        #endregion
        #region Constructores
        public ListaPrecio(Int32 id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }
        public ListaPrecio(Int32 id_usuarioActual, String eid, String uid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
            this.uid = uid;
        }
        #endregion
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador) { throw new NotImplementedException(); }
        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id) { throw new NotImplementedException(); }
        public int f_int_obtenerID(string identificador) { return new ConsultaBD().f_int_buscarValor("listaPrecio", identificador, "cat_listaPrecio"); }
        public string f_str_obtenerIdentificador(int ID) { throw new NotImplementedException(); }
        /// <summary>
        /// The duplicate check on listaPrecio_codigo runs before the validation result is checked,
        /// so an existing code returns "exist|…" even when validation also failed. If validation
        /// failed and the code is new, the validation message is returned and nothing is written.
        /// Catalog entries are processed only when the insert returns an empty string and the token
        /// is present and non-empty.
        /// </summary>
        public string f_str_agregarListaPrecio(JObject p_job_listaPrecio, out samm_datos.cat_listaPrecio p_obj_listaPrecio)
        {
            string str_result = "";
            object obj_validado = new samm_datos.cat_listaPrecio(this.id_usuarioActual);

            str_result = new Miscelanea().f_str_validarJSONObjeto(p_job_listaPrecio, "cat_listaPrecio", ref obj_validado);
            samm_datos.cat_listaPrecio obj_listaPrecio = (samm_datos.cat_listaPrecio)obj_validado;
            p_obj_listaPrecio = obj_listaPrecio;

            // Single quotes in the code are doubled to keep the SQL literal intact, so O'Neil
            // becomes O''Neil. A null code turns into the condition listaPrecio_codigo=''.
            DataTable dtt_consulta = new ConsultaBD().f_dtt_datosXtabla("cat_listaPrecio", "listaPrecio_codigo='" + obj_listaPrecio.a_str_listaPrecio_codigo?.Replace("'", "''") + "'", "id", this.eid);
            if (dtt_consulta.Rows.Count == 0)
            {
                if (str_result == "")
                {
                    str_result = fp_str_crearListaPrecio(ref obj_listaPrecio);
                    // Assigned again because the insert received the object by ref.
                    p_obj_listaPrecio = obj_listaPrecio;
                    if (str_result == "" && p_job_listaPrecio.SelectToken("cat_catalogo_listaPrecio") != null && p_job_listaPrecio.SelectToken("cat_catalogo_listaPrecio").ToString() != "")
                    {
                        str_result = fp_str_agregarCatalogoListaPrecio(JArray.Parse(p_job_listaPrecio.SelectToken("cat_catalogo_listaPrecio").ToString()));
                    }
                }
            }
            else
            {
                return "exist|Esta listaPrecio_codigo: " + obj_listaPrecio.a_str_listaPrecio_codigo + " ya existe"; ;
            }

            return str_result;
        }

        /// <summary>
        /// The existing row is found by listaPrecio_codigo, and a result of 0 means no match, so a
        /// placeholder object is returned together with "noexist|…". Otherwise the validated JSON
        /// is applied over the object built from the found id and saved, and then the catalog
        /// entries are processed.
        /// </summary>
        public string f_str_actualizarListaPrecio(JObject p_job_listaPrecio, out samm_datos.cat_listaPrecio p_obj_listaPrecio)
        {
            string str_result = "";
            int id_listaPrecio = new ConsultaBD().f_int_buscarValor("listaPrecio_codigo", p_job_listaPrecio.SelectToken("listaPrecio_codigo").ToString(), "cat_listaPrecio");
            if (id_listaPrecio == 0)
            {
                p_obj_listaPrecio = new samm_datos.cat_listaPrecio(this.id_usuarioActual);
                return "noexist|No existe ninguna lista precio con el listaPrecio_codigo: " + p_job_listaPrecio.SelectToken("listaPrecio_codigo").ToString();
            }
            object obj_validado = new samm_datos.cat_listaPrecio(id_listaPrecio, this.id_usuarioActual);
            str_result = new Miscelanea().f_str_validarJSONObjeto(p_job_listaPrecio, "cat_listaPrecio", ref obj_validado);
            samm_datos.cat_listaPrecio obj_listaPrecio = (samm_datos.cat_listaPrecio)obj_validado;
            p_obj_listaPrecio = obj_listaPrecio;
            if (str_result == "")
            {
                str_result = obj_listaPrecio.f_strActualizar(null);
                if (str_result == "" & p_job_listaPrecio.SelectToken("cat_catalogo_listaPrecio") != null && p_job_listaPrecio.SelectToken("cat_catalogo_listaPrecio").ToString() != "")
                {
                    str_result = fp_str_agregarCatalogoListaPrecio(JArray.Parse(p_job_listaPrecio.SelectToken("cat_catalogo_listaPrecio").ToString()));
                }
            }
            return str_result;
        }
        private string fp_str_crearListaPrecio(ref samm_datos.cat_listaPrecio p_obj_listaPrecio)
        {
            return p_obj_listaPrecio.f_strInsertar(this.uid, this.eid, null);
        }
        /// <summary>
        /// Every entry is validated and then inserted or updated, so one failing entry does not
        /// stop the rest. Any non-empty text is accumulated and the whole string gets a single
        /// "error|" prefix. For example, if one entry fails validation with "error|precio
        /// invalido", the result is "error|precio invalido; ".
        /// </summary>
        private string fp_str_agregarCatalogoListaPrecio(JArray p_jar_catListaPrecio)
        {
            string str_result = "";
            // Se debe de validar el id del producto y el id de la lista de precio, para saber si  son valores correctos y actualizar el valor de este.
            foreach (JObject job_producto_listaprecio in p_jar_catListaPrecio)
            {
                object obj_validado = new samm_datos.cat_catalogo_listaPrecio(this.id_usuarioActual);
                string respuesta = new Miscelanea().f_str_validarJSONObjeto(job_producto_listaprecio, "cat_catalogo_listaPrecio", ref obj_validado);
                if (respuesta == "")
                {
                    samm_datos.cat_catalogo_listaPrecio obj_catListaPrecio = (samm_datos.cat_catalogo_listaPrecio)obj_validado;
                    // The column argument adds a condition on id_catalogo, which makes the lookup
                    // match on both ids. With id_catalogo 5 and id_listaPrecio 3, the text
                    // "id_catalogo=5 and id_listaPrecio" is matched against "3".
                    int id_catListaPrecio = new ConsultaBD().f_int_buscarValor("id_catalogo=" + obj_catListaPrecio.a_int_id_catalogo + " and id_listaPrecio", obj_catListaPrecio.a_int_id_listaPrecio.ToString(), "cat_catalogo_listaPrecio");
                    if (id_catListaPrecio == 0)
                    {
                        str_result += obj_catListaPrecio.f_strInsertar(this.uid, this.eid, null);
                    }
                    else
                    {
                        // The found id is set so the update targets the existing row instead of
                        // creating a new one.
                        obj_catListaPrecio.a_int_id = id_catListaPrecio;
                        str_result += obj_catListaPrecio.f_strActualizar(null);
                    }
                }
                else
                {
                    // The validator's "error|" prefix is stripped here so that only the single
                    // prefix added at the end remains.
                    str_result += respuesta.Replace("error|", "") + "; ";
                }
            }
            if (str_result != "")
            {
                str_result = "error|" + str_result;
            }
            return str_result;
        }
    }
}
