using _capaDatos = capadatos.samm_datos;
using System;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Request documents: creation, querying, and listing the current user's requests.
    /// </summary>
    public interface IDocumentoSolicitud : IDocumentoDetallable
    {
        /// <summary>
        /// contactos is a single string. solucion is a flag on the request.
        /// </summary>
        string f_str_crearDocumentoSolicitud(string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh,
            string prioridadDocumento, string tercero_cliente, string sucursal, string equipoSerial, string zona, string contactos, string solicitante,
            string cargo, string direccion, string telefono, string email, string departamentoSolicitud, string medioSolicitud, string motivoServicio, string tercero_proveedor, bool solucion, string documento_codigo);


        /// <summary>
        /// Consulta la información de solicitudes en base a los parámetros y filtros indicados.
        /// </summary>
        /// <param name="p_str_filtro">Filtro Linq.</param>
        /// <param name="p_str_orden">Orden para la consulta en caso que se requiera.</param>
        /// <param name="p_str_campo">Lista de campos separados por (,) a consultar.</param>
        /// <param name="p_str_eid">Identificador de relación de empresa (opcional).</param>
        /// <returns>Informacion en DataTable de las solicitudes consultadas.</returns>
        DataTable f_dtt_consultarSolicitud(string p_str_filtro, string p_str_orden, string p_str_campo, string p_str_eid);

        /// <summary>
        /// Creación de una solicitud que incluye un documento de padre, el detalle de la solicitud y el documento de la solicitud que genera el registro en la tabla doc_documento_solicitud.
        /// </summary>
        /// <param name="p_job_solicitud">Objeto de solicitud a incorporar</param>
        /// <param name="p_obj_solicitud">Obj de tipo doc_documento_solicitud que se creó</param>
        /// <returns>Respuesta de error en caso de suceder</returns>
        string f_str_crearSolicitud(Newtonsoft.Json.Linq.JObject p_job_solicitud, out _capaDatos.doc_documento_solicitud p_obj_solicitud);

        /// <summary>
        /// Takes no parameters, so the user must come from context outside the call.
        /// </summary>
        DataTable f_dtt_obtenerMisSolicitudes();
    }
}
