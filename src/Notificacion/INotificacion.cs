using renrevan.Modelos;
using capadatos.samm_datos;

namespace renrevan.Notificacion
{
    /// <summary>
    /// Contract for outgoing e-mail. Both send methods take a CorreoModel and report ok or fallo
    /// rather than throwing the result back to the caller.
    /// </summary>
    public interface INotificacion
    {
        /// <summary>
        ///  Función para notificar correo al cliente
        /// </summary>
        /// <param name="p_int_idReporte">Id del reporte solicitado</param>
        void s_notificaReporteAcliente(int p_int_idReporte);

        /// <summary>
        /// Same model type as f_enviarCorreo, sent through the GSuite route instead of the generic
        /// settings.
        /// </summary>
        respuesta f_enviarCorreoGSuite(CorreoModel p_obj_correoGSuiteModel);

        /// <summary>
        /// Envía un correo electrónico usando configuraciones definidas en el modelo.
        /// </summary>
        /// <param name="t_obj_correoModel">Objeto que contiene los datos del mensaje: remitente, destinatario, asunto, cuerpo y adjuntos.</param>
        /// <returns>Resultado del envío: <see cref="respuesta.ok"/> o <see cref="respuesta.fallo"/>.</returns>
        respuesta f_enviarCorreo(CorreoModel t_obj_correoModel);
    }
}
