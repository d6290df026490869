/*
 * Declares evaluation lookup by subtype, a requirement check and evaluation saving.
 */
using _capaDatos = capadatos.samm_datos;
using System;
using System.Data;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    public interface IEvaluacion
    {
        DataSet f_dts_consultarEvaluacionesXsubtipoDocumento(int p_int_subtipoDocumento);
        bool f_bol_esRequeridoPersonaEncuestada();
        /// <summary>
        /// Saves a JSON evaluation against a document id with the survey date.
        /// </summary>
        string f_str_guardarEvaluacion(JObject p_job_evaluacion, int p_int_documento, DateTime p_dat_fechaEncuesta);
    }
}
