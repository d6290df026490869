/*
 * Declares quotation creation plus JSON lookups of a quotation's display fields and attributes.
 */
using _capaDatos = capadatos.samm_datos;
using System;

namespace renrevan
{
    /// <summary>
    /// Implementers must also provide item addition, inherited from IDocumentoDetallable.
    /// </summary>
    public interface IDocumentoCotizable : IDocumentoDetallable
    {
        string f_str_crearDocumentoCotizacion(string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh,
           string prioridadDocumento, string tercero_cliente, string sucursal, string equipoSerial, string usuario_asesor,
           string documento_cotizacion, string contacto, string cargo, string email, int validez, string encabezado, string condiciones, string notas, string documento_codigo, bool esAIU, double porcentajeA, double porcentajeI, double porcentajeU, double valorA, double valorI, double valorU, string moneda, string ids_contactos);

        /// <summary>
        /// Consulta un resultado de la cotizacion en JSON
        /// </summary>
        /// <param name="p_str_idCot">Filtro necesario</param>
        /// <returns>Json bajo visualizar cotizacion API</returns>
        Newtonsoft.Json.Linq.JObject f_job_obtenerDocumento_CamposMostrarApi(string p_str_idCot);
        /// <summary>
        /// The document is identified by a string, and the attributes are returned as a JSON
        /// object.
        /// </summary>
        Newtonsoft.Json.Linq.JObject f_job_atributosCotizacion(string p_str_documento);
    }
}
