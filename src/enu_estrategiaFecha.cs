namespace renrevan
{
    /// <summary>
    /// Enumerador usado para controlar la estrategia de consulta de eventos con fecha
    /// </summary>
    public enum enu_estrategiaFecha
    {
        /// <summary>
        /// The time grouping used when querying events.
        /// </summary>
        hora = 1,
        dia = 2,
        semana = 3,
        mes = 4,
        año = 5
    }
}
