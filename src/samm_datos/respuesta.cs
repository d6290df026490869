namespace capadatos.samm_datos
{
    /// <summary>Result of an operation, written as the text before "|".</summary>
    public enum respuesta
    {
        ok = 1,
        fallo = 0
    }
}
