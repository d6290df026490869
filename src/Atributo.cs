using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// The attributes a document subtype asks for (cat_atributo) and their values on each document
    /// (doc_documentoAtributo).
    /// </summary>
    class Atributo : IAtributo
    {
        private string eid;
        private string uid;
        private int idUsuarioActual;

        public Atributo(int idUsuarioActual, string eid, string uid)
        {
            this.eid = eid;
            this.uid = uid;
            this.idUsuarioActual = idUsuarioActual;
        }

        /// <summary>
        /// The company's active attributes of subtype p_int_idDocumento (id, atributo,
        /// atributo_codigo, requerido), in id order. Each dynamic filter whose key is a column of
        /// cat_atributo keeps only the attributes whose column holds its value; other keys are left out.
        /// </summary>
        public JArray f_jar_listarAtributosXSubtipoDocumento(int p_int_idDocumento, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos)
        {
            HashSet<string> t_hst_columnas = new HashSet<string>(columnas.f_dtt_columnas("cat_atributo").Rows.Cast<DataRow>().Select(r => r["columna"].ToString()), StringComparer.OrdinalIgnoreCase);
            List<object> t_lst_valores = new List<object> { p_int_idDocumento };
            string t_str_filtro = "active = 1 and id_subtipoDocumento = @p0";
            foreach (KeyValuePair<string, string> t_kvp in p_lst_filtrosDinamicos ?? new List<KeyValuePair<string, string>>())
            {
                if (!t_hst_columnas.Contains(t_kvp.Key)) continue;
                t_str_filtro += " and [" + t_kvp.Key + "] = @p" + t_lst_valores.Count;
                t_lst_valores.Add(t_kvp.Value);
            }
            return JArray.FromObject(tablaBase.f_dtt_consultar("cat_atributo", t_str_filtro, "id", "id, atributo, atributo_codigo, requerido", eid, t_lst_valores.ToArray()));
        }

        /// <summary>
        /// Stores the values of p_jar_atributos (objects with the columns of doc_documentoAtributo:
        /// id_atributo, documentoAtributo, id_opcionAtributo) on document p_int_idDocumento, one by
        /// one; it stops at the first that fails, so the ones before it stay. Returns "" or the error
        /// text.
        /// </summary>
        public string f_str_crearAtributosDocumento(int p_int_idDocumento, JArray p_jar_atributos)
        {
            foreach (JObject t_job_atributo in p_jar_atributos)
            {
                t_job_atributo["id_documento"] = p_int_idDocumento;
                object t_obj_atributo = new doc_documentoAtributo(idUsuarioActual);
                string t_str_error = new Miscelanea().f_str_validarJSONObjeto(t_job_atributo, "doc_documentoAtributo", ref t_obj_atributo);
                if (t_str_error == "") t_str_error = ((doc_documentoAtributo)t_obj_atributo).f_strInsertar(uid, eid);
                if (t_str_error != "") return t_str_error;
            }
            return "";
        }

        public JArray f_jar_listarAtributosDependientes(int p_int_idopcionPAdre)
        {
            throw new NotImplementedException();
        }

        public JArray f_jar_obtenerAtributosxIdDocumento(int p_int_documento, ref string p_str_documento, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos)
        {
            throw new NotImplementedException();
        }

        public JArray f_jar_listarAtributosDependientes(int p_int_idOpcionPAdre, int p_int_documento)
        {
            throw new NotImplementedException();
        }

        public JArray f_jar_listarAtributosEquipo(int p_int_catalogoEquipo, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos)
        {
            throw new NotImplementedException();
        }

        public JArray f_jar_obtenerConfiguracionInfoAdicional(int p_int_documento, ref string p_str_documento, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos)
        {
            throw new NotImplementedException();
        }

        public string f_str_crearAtributo(JObject p_job_registro, out cat_atributo p_obj_registro)
        {
            throw new NotImplementedException();
        }

        public string f_str_actualizarAtributo(JObject p_job_registro, out cat_atributo p_obj_registro)
        {
            throw new NotImplementedException();
        }
    }
}
