/*
 * Plain property bag of an int Id, defaulting to 0, and two strings.
 */
namespace renrevan.Modelos.ReportService
{
    public class RecursoValorDTO
    {
        public int Id { get; set; } = 0;
        public string Recurso { get; set; }
        public string Codigo { get; set; }
    }
}
