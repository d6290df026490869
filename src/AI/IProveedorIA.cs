using System.Collections.Generic;
using System.Threading.Tasks;

namespace renrevan.AI
{
    /// <summary>
    /// Interfaz que define un contrato para la generación de respuestas utilizando un proveedor de inteligencia artificial,
    /// permitiendo interactuar con diferentes servicios de IA de manera abstracta.
    /// </summary>
    public interface IProveedorIA
    {
        /// <summary>
        /// Genera una respuesta a partir de un contenido proporcionado utilizando una herramienta de inteligencia artificial, y devuelve
        /// la respuesta en un formato estructurado.
        /// </summary>
        /// <param name="p_lst_content">
        /// Lista de objetos que representa el contenido a procesar. Debe ser una estructura con roles y partes de texto, similar
        /// a un historial de conversación, donde cada elemento contiene el rol (usuario o modelo) y el texto
        /// correspondiente al mensaje. El primer elemento suele ser el mensaje del usuario y los siguientes son
        /// respuestas del modelo de IA. Cada objeto de la lista debe tener el siguiente formato:
        /// {
        ///     "role": "user",   // o "model" según quién envía el mensaje
        ///     "parts": [
        ///     {
        ///         "text": "Contenido del mensaje"
        ///     }
        ///     ]
        /// }
        /// </param>
        /// <returns>
        /// Devuelve una tarea que puede ser esperada, retornando un objeto que contiene la respuesta del modelo de IA, o <see langword="null"/> si no se obtiene.
        /// </returns>
        Task<RespuestaProveedorIA> f_tsk_generarRespuesta(List<object> p_lst_content);
    }
}
