using System.Data;

namespace renrevan
{
    /// <summary>
    /// Contract for rental documents: querying them, reading their attributes, and creating them
    /// from JSON.
    /// </summary>
    public interface IDocumentoAlquiler
    {
        /// <summary>
        /// Consulta la información de alquiler en base a los parámetros y filtros indicados.
        /// </summary>
        /// <param name="p_str_filtro">Filtro Linq.</param>
        /// <param name="p_str_orden">Orden para la consulta en caso que se requiera.</param>
        /// <param name="p_str_campo">Lista de campos separados por (,) a consultar.</param>
        /// <param name="p_str_eid">Identificador de relación de empresa (opcional).</param>
        /// <returns>Informacion en DataTable de los alquileres consultados.</returns>
        DataTable f_dtt_consultarAlquiler(string p_str_filtro, string p_str_orden, string p_str_campo, string p_str_eid);
        /// <summary>
        /// p_str_campos is a comma-separated list of fields, as in the consultation methods.
        /// </summary>
        DataTable f_dtt_obtenerAtributosAlquiler(string p_str_filtro, string p_str_campos);

        /// <summary>
        /// Creación de alquiler en base al documento ot, validaciones del objeto alquiler gen_alquiler recibidos y validaciones asociadas a equipo
        /// </summary>
        /// <param name="p_job_alq">Objeto alquiler a incorporar</param>
        /// <param name="p_obj_alq">alq_documento_alquiler creado</param>
        /// <returns>Mensaje de respuesta</returns>
        string f_str_crearAlquiler(Newtonsoft.Json.Linq.JObject p_job_alq, out capadatos.samm_datos.doc_documento_alquiler p_obj_alq);
    }

}
