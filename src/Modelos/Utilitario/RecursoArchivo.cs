/*
 * Carries one key and value together with the file that holds it.
 */
namespace renrevan.Modelos.Utilitario
{
    public class RecursoArchivo
    {
        public string m_str_archivo { get; set; }
        public string m_str_key { get; set; }
        public string m_str_valor { get; set; }
    }
}
