using System.Data;
using capadatos.samm_datos;

namespace renrevan.Utilitario.Documento
{
    /// <summary>
    /// Expone operaciones para consultar los estados de un documento y el detalle de un estado específico.
    /// Proporciona métodos para obtener el DataTable con los estados asociados a un documento, recuperar la
    /// entidad doc_estadoTipoDocumento correspondiente a un estado y obtener la lista de motivos disponibles
    /// para un estado.
    /// </summary>
    public interface IEstadoTipoDocumento
    {
        /// <summary>
        /// Devuelve el DataTable con los estados destino asociados al documento especificado.
        /// </summary>
        /// <param name="p_int_idDocumento">El identificador del documento cuyos estados se desean obtener.</param>
        /// <returns>El DataTable con los estados disponibles para el documento.</returns>
        DataTable f_dtt_obtenerEstadosDestino(int p_int_idDocumento);

        /// <summary>
        /// Recupera el detalle del estado identificado por su código y lo devuelve como entidad.
        /// </summary>
        /// <param name="p_int_idEstado">El identificador del estado configurado en el tipo de documento.</param>
        /// <param name="p_int_usuario">El usuario cual llama el metodo</param>
        /// <returns>La entidad doc_estadoTipoDocumento correspondiente al estado solicitado.</returns>
        doc_estadoTipoDocumento f_obj_obtenerEstadoDocumento(int p_int_idEstado, int p_int_usuario);

        /// <summary>
        /// Obtiene los motivos disponibles asociados al estado especificado como un DataTable.
        /// </summary>
        /// <param name="p_int_idEstado">El identificador del estado cuyo detalle se desea consultar.</param>
        /// <returns>El DataTable con los motivos vinculados al estado solicitado.</returns>
        DataTable f_dtt_obtenerMotivosXEstado(int p_int_idEstado);

        /// <summary>
        /// Obtiene los estados disponibles asociados al documento proporcionado como DataTable.
        /// </summary>
        /// <param name="p_int_documento">El identificador del documento cuyos estados se desean listar.</param>
        /// <returns>El DataTable que contiene los estados relacionados con el documento indicado.</returns>
        DataTable f_dtt_obtenerEstadosXDocumento(int p_int_documento);
    }
}
