/*
 * Filter request property bag. MaximoRegistros and Condicion default to null, and Dependencias
 * starts as an empty list, so callers can add to it without a null check.
 */
using System.Collections.Generic;

namespace renrevan.Modelos.ReportService
{
    public class RecursosFiltroDTO
    {
        public string Tabla { get; set; }
        public string PalabraClave { get; set; }
        public int? MaximoRegistros { get; set; } = null;
        public string Condicion { get; set; } = null;
        public List<RecursosFiltroDependenciaDTO> Dependencias { get; set; } = new List<RecursosFiltroDependenciaDTO>();
    }
}
