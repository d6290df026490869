namespace samm_logica
{
    /// <summary>
    /// Keys of the general parameters (gen_config.config); each is read under the module its
    /// caller names.
    /// </summary>
    public enum enu_config
    {
        aprobarAlCrearOT,
        diasDisponiblesCysara,
        doc_ot_cargarentrega_acumulado,
        horaFinLaboralPlaneacion,
        horaInicioLaboralPlaneacion,
        pag_documento_aprobar_ot,
        smtp,
        smtpClaveSeguridad,
        smtpCuentaEmisora,
        smtpEnableSsl,
        smtpHost,
        smtpPuerto,
        smtp_clave,
        smtp_puerto,
        smtp_sll,
        smtp_usuario,
        tiempo_sesion,
        /// <summary>Days a password lasts (module seguridad); none or 0: it never expires.</summary>
        caducidadClave
    }
}
