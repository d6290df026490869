using System.Data;
using _capaDatos = capadatos.samm_datos;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Contract for work orders: querying them, reading their attributes, reopening them and
    /// creating them from JSON.
    /// </summary>
    public interface IDocumentoOrdenTrabajo
    {
        /// <summary>
        /// Consulta la información de ordenes de trabajo en base a los parámetros y filtros indicados.
        /// </summary>
        /// <param name="p_str_filtro">Filtro Linq.</param>
        /// <param name="p_str_orden">Orden para la consulta en caso que se requiera.</param>
        /// <param name="p_str_campo">Lista de campos separados por (,) a consultar.</param>
        /// <param name="p_str_eid">Identificador de relación de empresa (opcional).</param>
        /// <returns>Informacion en DataTable de las ordenes consultadas.</returns>
        DataTable f_dtt_consultarOrdenTrabajo(string p_str_filtro, string p_str_orden, string p_str_campo, string p_str_eid);
        /// <summary>
        /// Reopening receives a raw JSON string rather than a parsed JObject, unlike f_str_crearOT.
        /// </summary>
        string f_str_crearReaperturaOT(string p_str_estructuraJSON);
        /// <summary>
        /// p_str_campos is a comma-separated field list.
        /// </summary>
        DataTable f_dtt_obtenerAtributosOT(string p_str_filtro, string p_str_campos);

        /// <summary>
        /// De acuerdo al JSON que se recibe se realiza la creación de una orden de trabajo que incluye la orden de trabajo y el documento de la OT
        /// Ademas las validaciones misionales son el equipo(serial) y cliente(documentoCodigo) que deben existir en caso que no se retorna con respuesta error
        /// </summary>
        /// <param name="p_job_ot">Objeto de orden de trabajo a incorporar</param>
        /// <param name="p_obj_ot">OT de tipo doc_documento_ot que se creó</param>
        /// <returns>Respuesta de error en caso de suceder</returns>
        string f_str_crearOT(JObject p_job_ot, out _capaDatos.doc_documento_ot p_obj_ot);
    }
}
