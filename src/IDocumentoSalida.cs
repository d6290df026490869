using _capaDatos = capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Stock exit documents, created from JSON, plus planned item lines.
    /// </summary>
    public interface IDocumentoSalida : IDocumentoDetallable
    {
        /// <summary>
        /// Crea un documento de tipo Salida
        /// </summary>
        /// <param name="p_job_salida">Estrucha de Json requerida para el documento</param>
        /// <param name="p_obj_salida">Documento creado</param>
        /// <returns>Mensaje de respuesta.</returns>
        string f_str_crearSalida(Newtonsoft.Json.Linq.JObject p_job_salida, out _capaDatos.doc_documento_salida p_obj_salida);
    }
}
