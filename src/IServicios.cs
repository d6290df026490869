using System.Data;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Contract for work order services: activities, checklists and suggested spare parts.
    /// </summary>
    public interface IServicios
    {
        /// <summary>
        /// Método para consultar la tabla con las actividades asociadas a la orden de trabajo
        /// </summary>
        /// <param name="p_int_idProgramacion">Identificador de la programación</param>
        /// <returns>Tabla con el resumen de las actividades asociadas</returns>
        DataTable bandejaServicios(int p_int_idProgramacion);

        /// <summary>
        /// Método para consultar la tabla con las actividades finales que quedaron para una orden de trabajo
        /// </summary>
        /// <param name="p_int_idOT">Identificador de la orden de trabajo</param>
        /// <returns>Conjunto de datos con la orden de trabajo y actividades de origen y destino</returns>
        DataTable actividadesReportar(int p_int_idOT, int p_int_idProgramacion);

        /// <summary>
        /// Método que retorna la lista de chequeo. Si la lista de chequeo no tiene secciones ni sus atributos asociados retorna vacío
        /// </summary>
        /// <param name="idOT">Identificador de la orden de trabajo</param>
        /// <returns>Retorna un dataTable con el resumen de la lista de chequeo de la orden de trabajo, o vacío</returns>
        DataTable listaChequeo(int idOT);

        /// <summary>
        /// Método que retorna los movimientos asociados a una orden de trabajo
        /// </summary>
        /// <param name="idOT">Identificador de la orden de trabajo</param>
        /// <returns>Retorna un dataTable con el resumen de las cantidades sugeridas en los movimientos de la OT</returns>
        DataTable repuestosSugeridos(int idOT);

        /// <summary>
        /// Método que retorna la lista de chequeo de inicio
        /// </summary>
        /// <returns> Retorna un JArray con la estructura de listas de chequeo de inicio, seccion e item</returns>
        JArray f_jar_listaChequeoInicio();

        /// <summary>
        /// Método que guarda la lista de chequeo diligenciada de inicio
        /// </summary>
        /// <returns>
        /// Retorna un mensaje determinando si esta guarda o no
        /// </returns>
        string f_str_guardarListaChequeoInicio(JObject p_job_listaChequeoDiligenciada);

        /// <summary>
        /// Método que retorna todas las listas de chequeo de tipo inicio o salida
        /// </summary>
        /// <returns></returns>
        JArray f_jar_obtenerListasChequeo();

        /// <summary>
        /// Método para obtener la lista de chequeo asociada a un equipo, si no se encuentra la lista de chequeo paticular para el equipo, se toma la lista de chequeo por defecto
        /// </summary>
        /// <param name="p_int_idEquipo">identificador del equipo </param>
        /// <returns>Retorna la lista de chequeo encontrada por defecto o particular</returns>
        JArray f_jar_obtenerListaChequeoXEquipo(int p_int_idEquipo);
    }
}
