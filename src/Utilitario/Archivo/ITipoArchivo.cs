using System.Data;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;

namespace renrevan.Utilitario.Archivo
{
    /// <summary>
    /// Proporciona métodos para crear, eliminar y consultar tipos de archivo.
    /// </summary>
    public interface ITipoArchivo
    {
        /// <summary>
        /// Crea un tipo de archivo nuevo a partir del texto JSON proporcionado.
        /// </summary>
        /// <param name="p_str_json">Cadena JSON que representa el tipo de archivo que se desea crear.</param>
        /// <returns>Objeto JObject con la información del tipo de archivo creado o la respuesta de procesamiento, según corresponda.</returns>
        JObject f_obj_crearTipoArchivo(string p_str_json);

        /// <summary>
        /// Elimina el tipo de archivo identificado por el valor proporcionado.
        /// </summary>
        /// <param name="p_int_id">Identificador del tipo de archivo que se desea eliminar.</param>
        /// <returns>Objeto JObject con la respuesta o información generada durante la operación de eliminación.</returns>
        JObject f_obj_eliminarTipoArchivo(int p_int_id);

        /// <summary>
        /// Consulta los tipos de archivo que coinciden con los criterios de búsqueda y devuelve los campos indicados en una tabla de datos.
        /// </summary>
        /// <param name="p_str_filtro">Criterio de búsqueda aplicado sobre los tipos de archivo existentes.</param>
        /// <param name="p_str_campos">Campos que se desean incluir en los resultados.</param>
        /// <returns>Tabla de datos con los tipos de archivo encontrados y los campos solicitados.</returns>
        DataTable f_dtt_consularTipoArchivo(string p_str_filtro, string p_str_campos);

    }
}
