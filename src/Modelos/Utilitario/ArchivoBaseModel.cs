/*
 * Plain property bag holding a name, raw bytes and a location string.
 */
namespace renrevan.Modelos.Utilitario
{
    public class ArchivoBaseModel
    {
        public string Nombre { get; set; }
        public byte[] Archivo { get; set; }
        public string Ubicacion { get; set; }
    }
}
