/*
 * Plain property bag pairing a record id with a system's id, name and code.
 */
namespace renrevan.Modelos.Catalogo
{
    public class SistemaXEquipo
    {
        public int id { get; set; }
        public string sistema { get; set; }
        public string sistema_codigo { get; set; }
        public int id_sistema { get; set; }
    }
}
