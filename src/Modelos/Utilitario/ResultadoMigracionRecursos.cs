/*
 * Tallies, for one named file, how many values came out new, updated, equal or skipped, plus the
 * images and templates added, with free-text detail lines.
 */
using System.Collections.Generic;

namespace renrevan.Modelos.Utilitario
{
    public class ResultadoMigracionRecursos
    {
        public string m_str_nombreArchivo { get; set; }
        public int m_int_cantidadValoresNuevos { get; set; }
        public int m_int_cantidadValoresActualizados { get; set; }
        public int m_int_cantidadValoresIguales { get; set; }
        public int m_int_cantidadValoresOmitidos { get; set; }
        public int m_int_cantidadImagenesAgregadas { get; set; }
        public int m_int_cantidadPlantillasAgregadas { get; set; }
        public List<string> m_lst_detalles { get; set; }

        public ResultadoMigracionRecursos()
        {
            // Starts the detail list empty so callers can add lines without a null check.
            m_lst_detalles = new List<string>();
        }
    }
}
