using _capaDatos = capadatos.samm_datos;
using System;

namespace renrevan
{
    /// <summary>
    /// Stock entry documents, which also expose the item operations of IDocumentoDetallable.
    /// </summary>
    public interface IDocumentoEntrable : IDocumentoDetallable
    {
        /// <summary>
        /// esPorAjuste marks the entry as an adjustment. ids_contactos is passed as a single
        /// string.
        /// </summary>
        string f_str_crearDocumentoEntrada(string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh,
            string prioridadDocumento, string tercero_cliente, string sucursal, string ids_contactos, string telefonoEntrega, string direccionEntrega, string asunto, string solicitante,
            string usuario_recibe, string tercero_proveedor, string tercero_transportador, string observaciones, string moneda, bool esPorAjuste, string documento_codigo);

        /// <summary>
        /// Creación de un entrada que incluye un documento de padre, el detalle de la entrada y el documento de la entrada que genera el registro en la tabla doc_documento_entrada.
        /// </summary>
        /// <param name="p_job_entrada">Objeto JSON a relacionar con la entrada</param>
        /// <param name="p_obj_entrada">Objeto creado en nuestra base de datos</param>
        /// <returns>Respuesta si es satisfactoria o no</returns>
        string f_str_crearEntrada(Newtonsoft.Json.Linq.JObject p_job_entrada, out _capaDatos.doc_documento_entrada p_obj_entrada);
    }
}
