/*
 * Plain property bag pairing a Codigo string with a Valor string.
 */
namespace renrevan.Modelos.ReportService
{
    public class RecursosFiltroDependenciaDTO
    {
        public string Codigo { get; set; }
        public string Valor { get; set; }
    }
}
