/*
 * Declares certificate access: lookup by int id, full listing as a List, JArray or DataTable, and
 * add, update and delete. Add and update each come in a JObject form returning the entity through
 * out and in a form taking the entity directly.
 */
using Newtonsoft.Json.Linq;
using samm_logica;
using System.Collections.Generic;
using capadatos;
using capadatos.samm_datos;
using System.Data;

namespace renrevan
{
    public interface ICertificado
    {
        equ_certificado f_obj_consultarCertificado(int id);
        List<equ_certificado> f_obj_consultarCertificados();
        JArray f_jar_consultarCertificados();
        /// <summary>
        /// All three string parameters default to empty strings, so a call with no arguments
        /// compiles.
        /// </summary>
        DataTable f_dtt_consultarCertificados(string p_str_filtro = "", string p_str_campos = "", string p_str_orden = "");
        string f_str_actualizarCertificado(JObject t_job_certificado, out equ_certificado t_obj_certificado);
        string f_str_actualizarCertificado(equ_certificado p_obj_certificado);
        string f_str_agregarCertificado(JObject t_job_certificado, out equ_certificado t_obj_certificado);
        string f_str_agregarCertificado(equ_certificado p_obj_certificado);
        string f_str_eliminarCertificado(int id);
    }
}
