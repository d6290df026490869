/*
 * Result property bag: Registros starts as an empty list of RecursoValorDTO and TotalRegistros
 * starts at 0.
 */
using System.Collections.Generic;

namespace renrevan.Modelos.ReportService
{
    public class RecursosFiltroResultadoDTO
    {
        public List<RecursoValorDTO> Registros { get; set; } = new List<RecursoValorDTO>();
        public int TotalRegistros { get; set; } = 0;
    }
}
