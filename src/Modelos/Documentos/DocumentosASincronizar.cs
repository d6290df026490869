namespace renrevan.Modelos.Documentos
{
    /// <summary>
    /// Modelo para documento a sincronizar por estacion
    /// </summary>
    public class DocumentosASincronizar
    {
        
        /// <summary>
        /// Id de documento
        /// </summary>
        public int id_documento { get; set; }

        /// <summary>
        /// id de punto integración
        /// </summary>
        public int id_puntoIntegracion { get; set; }
    }
}
