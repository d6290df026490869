using _capaDatos = capadatos.samm_datos;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Contract for quotes queried and created from JSON. Note that it does not inherit
    /// IDocumentoDetallable.
    /// </summary>
    public interface IDocumentoCotizacion
    {
        /// <summary>
        /// Consulta la información de cotizacion en base a los parámetros y filtros indicados.
        /// </summary>
        /// <param name="p_str_filtro">Filtro Linq.</param>
        /// <param name="p_str_orden">Orden para la consulta en caso que se requiera.</param>
        /// <param name="p_str_campo">Lista de campos separados por (,) a consultar.</param>
        /// <param name="p_str_eid">Identificador de relación de empresa (opcional).</param>
        /// <returns>Informacion en DataTable de las cotizaciones consultadas.</returns>
        DataTable f_dtt_consultarCotizacion(string p_str_filtro, string p_str_orden, string p_str_campo, string p_str_eid);

        /// <summary>
        /// Creación de una cotización que incluye un documento de padre, el detalle de la cotización y el documento de la cotización que genera el registro en la tabla doc_documento_cotizacion.
        /// </summary>
        /// <param name="p_job_cot">Objeto de cotizacion a incorporar</param>
        /// <param name="p_obj_cot">Obj de tipo doc_documento_cotizacion que se creó</param>
        /// <returns>Respuesta de error en caso de suceder</returns>
        string f_str_crearCOT(Newtonsoft.Json.Linq.JObject p_job_cot, out _capaDatos.doc_documento_cotizacion p_obj_cot);
        /// <summary>
        /// p_str_campos is a comma-separated field list applied to the result of p_str_filtro.
        /// </summary>
        DataTable f_dtt_obtenerAtributosCOT(string p_str_filtro, string p_str_campos);

        /// <summary>
        /// Recibe una consulta de documentos y de la BD obtiene el detalle de los items de estos mismos documentos y 
        /// crea un JSON que relaciona la cabecera con su detalle. Esto es especificamente que exista detalle dependiente del documento padre
        /// </summary>
        /// <param name="p_dtt">Consulta DataTable de documentos</param>
        /// <param name="t_obj_documento">Lista se documentos consultar</param>
        /// <returns>JSON detalle de los documentos</returns>
        string f_str_detalleDocumento(DataTable p_dtt, ref _capaDatos.doc_documento t_obj_documento);
    }
}
