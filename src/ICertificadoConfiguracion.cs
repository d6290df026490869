/*
 * Declares access to certificate configurations, with the same shape as ICertificado: lookup by
 * int id, listing as List, JArray or DataTable, delete by id, and add and update in both a
 * JObject-plus-out form and a direct entity form.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using capadatos;
using capadatos.samm_datos;
using System.Data;

namespace renrevan
{
    public interface ICertificadoConfiguracion
    {
        equ_certificadoConfiguracion f_obj_consultarCertificadoConfiguracion(int id);
        List<equ_certificadoConfiguracion> f_obj_consultarCertificadoConfiguraciones();
        JArray f_jar_consultarCertificadoConfiguraciones();
        /// <summary>
        /// Filter, fields and order each default to empty strings, so all three can be omitted.
        /// </summary>
        DataTable f_dtt_consultarCertificadoConfiguraciones(string p_str_filtro = "", string p_str_campos = "", string p_str_orden = "");
        string f_str_actualizarCertificadoConfiguracion(JObject t_job_certificadoConfiguracion, out equ_certificadoConfiguracion t_obj_certificadoConfiguracion);
        string f_str_actualizarCertificadoConfiguracion(equ_certificadoConfiguracion p_obj_certificadoConfiguracion);
        string f_str_agregarCertificadoConfiguracion(JObject p_job_certificadoConfiguracion, out equ_certificadoConfiguracion p_obj_certificadoConfiguracion);
        string f_str_agregarCertificadoConfiguracion(equ_certificadoConfiguracion p_obj_certificadoConfiguracion);
        /// <summary>
        /// Deletes by the same int id used for lookup and returns a string result.
        /// </summary>
        string f_str_eliminarCertificadoConfiguracion(int id);
    }
}
