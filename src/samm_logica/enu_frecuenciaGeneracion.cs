namespace samm_logica
{
    /// <summary>
    /// Period of the periodic visits of a plan (cnt_configContrato.frecuencia and
    /// cnt_contratoDetalleVisita.frecuencia): 1 weekly, 2 monthly.
    /// </summary>
    public enum enu_frecuenciaGeneracion
    {
        semanal = 1,
        mensual = 2
    }
}
