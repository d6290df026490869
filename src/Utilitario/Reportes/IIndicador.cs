/*
 * Declares operations for indicators and category reports that exchange configuration and results
 * as Json.NET objects and arrays, plus report name lookup and filter value resolution through
 * DTOs.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using renrevan.Modelos.ReportService;

namespace renrevan.Utilitario.Reportes
{
    /// <summary>
    /// Define las operaciones para ejecutar indicadores y consultar reportes por categoría.
    /// </summary>
    public interface IIndicador
    {
        JObject f_jar_ejecutarIndicador(JObject p_job_configuracion);
        JArray f_jar_obtenerListadoIndicadores();
        List<string> f_jar_obtenerFormatoCodigo(string p_str_codigo, int p_int_idObjeto);
        /// <summary>
        /// The object id is nullable here, unlike the other code-based lookups.
        /// </summary>
        JObject f_job_obtenerReportesXCategorias(string p_str_codigo, int? p_int_idObjeto);
        string f_str_obtenerNombreReporte(string codigo, int idObjeto);
        RecursosFiltroResultadoDTO f_obj_obtenerCampoReporteValores(RecursosFiltroDTO p_obj_filtroBuscador);
    }
}
