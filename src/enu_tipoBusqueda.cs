namespace renrevan
{
    /// <summary>
    /// Enumerador para controlar búsquedas
    /// </summary>
    public enum enu_tipoBusqueda
    {
        /// <summary>
        /// PorAmbas searches by option and by code.
        /// </summary>
        PorOpcion = 1,
        PorCodigo = 2,
        PorAmbas = 3
    }
}
