/*
 * Plain property bag describing a file by name, location, URL, description, type id, type name and
 * raw byte content.
 */
namespace renrevan.Modelos.Utilitario
{
    public class ArchivoModel
    {
        public string Nombre { get; set; }

        public string Ubicacion { get; set; }

        public string Url { get; set; }

        public string Descripcion { get; set; }

        public int TipoArchivoId { get; set; }

        public string TipoArchivo { get; set; }

        public byte[] Contenido { get; set; }
    }
}
