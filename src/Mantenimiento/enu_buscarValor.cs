namespace renrevan.Mantenimiento
{
    /// <summary>
    /// The column by which each maintenance catalogue looks up an identifier.
    /// </summary>
    public enum enu_buscarValor
    {
        estadoEquipo,
        sistema_codigo,
        versionEquipo_codigo,
    }
}
