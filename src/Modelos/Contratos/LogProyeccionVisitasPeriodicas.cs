namespace renrevan.Modelos.Contratos
{
    /// <summary>
    /// Modelo Log Proyección Visitas y Periodicas
    /// </summary>
    public class LogProyeccionVisitasPeriodicas
    {
        /// <summary>
        /// One log entry: a position and its message.
        /// </summary>
        public int posicion { get; set; }
        public string mensaje { get; set; }
    }
}
