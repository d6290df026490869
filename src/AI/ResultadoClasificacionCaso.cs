namespace renrevan.AI
{
    /// <summary>
    /// Resultado interno del análisis de la solicitud a caso, desacoplado del objeto documento.
    /// </summary>
    public class ResultadoAnalisisClasificacionCaso
    {
        /// <summary>
        /// Prioridad devuelta por la inteligencia artificial.
        /// </summary>
        public string Prioridad { get; set; }
        /// <summary>
        /// Razonamiento interno de la inteligencia artificial para la prioridad asignada.
        /// </summary>
        public string Razonamiento { get; set; }
        /// <summary>
        /// Identificador del consultor asignado por la inteligencia artificial.
        /// </summary>
        public int IdAsignado { get; set; }
        /// <summary>
        /// Usuario del consultor asignado por la inteligencia artificial.
        /// </summary>
        public string UsuarioAsignado { get; set; }
        /// <summary>
        /// Orientación que el sistema va a recibir para ejecutar la actualización de los datos asociados.
        /// </summary>
        public string Orientacion { get; set; }
        /// <summary>
        /// Identificador remoto de la respuesta del proveedor.
        /// </summary>
        public string IdRespuestaProveedor { get; set; }
        /// <summary>
        /// Total de tokens de entrada.
        /// </summary>
        public int TokensEntrada { get; set; }
        /// <summary>
        /// Total de tokens de salida.
        /// </summary>
        public int TokensSalida { get; set; }
    }

    /// <summary>
    /// Resultado consolidado del análisis de clasificación del caso.
    /// </summary>
    public class ResultadoClasificacionCaso
    {
        /// <summary>Respuesta de la actualización del documento.</summary>
        public string Respuesta { get; set; }

        /// <summary>Datos estructurados de la clasificación.</summary>
        public ResultadoAnalisisClasificacionCaso Analisis { get; set; }
    }
}
