namespace samm_logica
{
    /// <summary>
    /// How a projected visit that falls on an unavailable day or a holiday is moved
    /// (Contrato.f_dat_fechaHabil): kept on its calendar day, moved to the next usable day, or
    /// moved back to the previous one.
    /// </summary>
    public enum enu_diaHabil
    {
        calendario = 0,
        siguiente = 1,
        anterior = 2
    }
}
