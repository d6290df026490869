/*
 * Plain property bag pairing a key string with a value string.
 */
namespace renrevan.Modelos.Utilitario
{
    public class Recurso
    {
        public string m_str_key { get; set; }

        public string m_str_valor { get; set; }
    }
}
