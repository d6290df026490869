using capadatos.samm_datos;
using System.Threading.Tasks;

namespace renrevan.AI
{
    /// <summary>
    /// Define un contrato para clasificar una solicitud en una categoría predefinida según su contenido.
    /// </summary>
    public interface IClasificadorCasoAI
    {
        /// <summary>
        /// Clasifica una solicitud en una categoría predefinida según su contenido.
        /// </summary>
        /// <param name="p_int_idDocumento">
        /// Identificador del documento.
        /// </param>
        Task<ResultadoClasificacionCaso> f_tsk_clasificarSolicitud(int p_int_idDocumento, string p_str_mensaje, string p_str_rutaPlantilla);
    }
}
