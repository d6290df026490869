namespace renrevan.Utilitario.Localizacion
{
    /// <summary>
    /// Constantes usadas en la validación de geolocalización.
    /// </summary>
    public static class ConstantesGeolocalizacion
    {
        /// <summary>
        /// Marker string for an invalid geolocation. Anything comparing against it must use this
        /// constant, since the match is by exact text.
        /// </summary>
        public const string t_str_localizacionInvalida = "GeolocalizacionInvalida";
    }
}
