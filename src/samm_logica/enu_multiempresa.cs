namespace samm_logica
{
    /// <summary>Columns that every per-company table has besides its own.</summary>
    public enum enu_multiempresa
    {
        multiempresa
    }
}
