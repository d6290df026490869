namespace renrevan
{
    /// <summary>
    /// Enumerador para los tipos de campo
    /// </summary>
    public enum enu_tipoCampo
    {
        /// <summary>
        /// Field types. The numbering differs from enu_campoReporte.
        /// </summary>
        texto = 1,
        numero = 2,
        foranea = 3,
        bit = 4,
        fecha = 5,
        atributo = 6
    }
}
