/*
 * Declares attribute operations that return Newtonsoft JArray lists for documents, dependent
 * options and equipment catalogues, plus create and update calls that take a JObject and hand back
 * the resulting cat_atributo through an out parameter.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using capadatos;
using capadatos.samm_datos;

namespace renrevan
{
    public interface IAtributo
    {
        JArray f_jar_listarAtributosXSubtipoDocumento(int p_int_idDocumento, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos);
        string f_str_crearAtributosDocumento(int p_int_idDocumento, JArray p_jar_atributos);
        /// <summary>
        /// Overloaded by the int, int form a few lines down, which adds a document id to the parent
        /// option id.
        /// </summary>
        JArray f_jar_listarAtributosDependientes(int p_int_idopcionPAdre);
        /// <summary>
        /// p_str_documento is passed by ref, so the implementation can replace the caller's string;
        /// f_jar_obtenerConfiguracionInfoAdicional has the same parameter shape.
        /// </summary>
        JArray f_jar_obtenerAtributosxIdDocumento(int p_int_documento, ref string p_str_documento, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos);
        JArray f_jar_listarAtributosDependientes(int p_int_idOpcionPAdre, int p_int_documento);
        JArray f_jar_listarAtributosEquipo(int p_int_catalogoEquipo, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos);
        JArray f_jar_obtenerConfiguracionInfoAdicional(int p_int_documento, ref string p_str_documento, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos);
        string f_str_crearAtributo(JObject p_job_registro, out cat_atributo p_obj_registro);
        string f_str_actualizarAtributo(JObject p_job_registro, out cat_atributo p_obj_registro);
    }
}
