using System.Data;

namespace renrevan
{ 

    /// <summary>
    /// Interfaz ISubtipoDocumento
    /// </summary>
    public interface ISubtipoDocumento
    {
        /// <summary>
        /// Método para obtener las clasificaciones de un subtipo de documento
        /// </summary>
        /// <param name="filtro">Filtro a aplicar para la búsqueda</param>
        /// <param name="campos">Campo sobre el que se desea obtener la información</param>
        /// <returns>Tabla con las clasificaciones</returns>
        DataTable f_dtt_consultarSubtipoDocumento(string filtro, string campos);

        /// <summary>
        /// Método para obtener la bandera de cargar un solicitante 
        /// </summary>
        /// <param name="p_int_subtipo">Subtipo de documento</param>
        bool f_bol_cargarSolicitante(int p_int_subtipo);
    }
}
