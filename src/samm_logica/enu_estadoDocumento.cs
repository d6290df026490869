namespace samm_logica
{
    /// <summary>
    /// Document states whose id (doc_estadoTipoDocumento.id) the code names: the request state
    /// "En trámite", the one AI triage works from.
    /// </summary>
    public enum enu_estadoDocumento
    {
        ENTRAMITE = 60
    }
}
