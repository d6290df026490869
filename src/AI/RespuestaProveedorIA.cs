namespace renrevan.AI
{
    /// <summary>
    /// Respuesta normalizada de un proveedor IA.
    /// </summary>
    public class RespuestaProveedorIA
    {
        /// <summary>Identificador remoto.</summary>
        public string IdRespuesta { get; set; }

        /// <summary>JSON crudo de la respuesta.</summary>
        public string RespuestaCruda { get; set; }

        /// <summary>Texto de salida del modelo.</summary>
        public string Texto { get; set; }

        /// <summary>Consumo reportado por el proveedor.</summary>
        public Newtonsoft.Json.Linq.JObject Uso { get; set; }
    }
}
