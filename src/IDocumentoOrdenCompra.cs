using _capaDatos = capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Purchase order documents, created from JSON, plus planned item lines.
    /// </summary>
    public interface IDocumentoOrdenCompra : IDocumentoDetallable
    {
        /// <summary>
        /// Crea un documento de Orden de Compra
        /// </summary>
        /// <param name="p_job_ordenCompra">Estrucha de Json requerida para el documento</param>
        /// <param name="p_obj_ordenCompra">Documento creado</param>
        /// <returns>Mensaje de respuesta.</returns>
        string f_str_crearOrdenCompra(Newtonsoft.Json.Linq.JObject p_job_ordenCompra, out _capaDatos.doc_documento_ordenCompra p_obj_ordenCompra);
    }
}
