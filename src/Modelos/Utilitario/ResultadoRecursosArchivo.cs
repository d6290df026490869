/*
 * Gathers key and value entries read from files, with a file count and the names of ignored files.
 */
using System.Collections.Generic;

namespace renrevan.Modelos.Utilitario
{
    public class ResultadoRecursosArchivo
    {
        public int m_int_cantidadArchivos { get; set; }
        public List<RecursoArchivo> m_lst_recursos { get; set; }
        public List<string> m_lst_archivosIgnorados { get; set; }

        public ResultadoRecursosArchivo()
        {
            // Both lists start empty, not null.
            m_lst_recursos = new List<RecursoArchivo>();
            m_lst_archivosIgnorados = new List<string>();
        }
    }
}
