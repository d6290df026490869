namespace renrevan.AI
{
    /// <summary>
    /// Solicitud interna ya resuelta por una función IA.
    /// </summary>
    public class SolicitudProveedorIA
    {
        /// <summary>Prompt del operador.</summary>
        public string TextoPrompt { get; set; }

        /// <summary>Mensaje del documento asociado.</summary>
        public string Mensaje { get; set; }
    }
}
