using _capaDatos = capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Expense documents, created from JSON, plus planned item lines.
    /// </summary>
    public interface IDocumentoGasto : IDocumentoDetallable
    {
        /// <summary>
        /// Crea un documento de Gasto
        /// </summary>
        /// <param name="p_job_gasto">Estrucha de Json requerida para el documento</param>
        /// <param name="p_obj_gasto">Documento creado</param>
        /// <returns>Mensaje de respuesta.</returns>
        string f_str_crearGasto(Newtonsoft.Json.Linq.JObject p_job_gasto, out _capaDatos.doc_documento_gasto p_obj_gasto);
    }
}
