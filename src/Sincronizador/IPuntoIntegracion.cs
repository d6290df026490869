using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using System.Data;

namespace renrevan.Sincronizador
{
    /// <summary>
    /// Proporciona métodos para la gestión de puntos de integración entre sistemas, permitiendo consultar, guardar y eliminar configuraciones de integración.
    /// </summary>
    public interface IPuntoIntegracion
    {
        /// <summary>
        /// Guarda o edita un punto de integracion a la BD
        /// </summary>
        /// <param name="p_obj_PuntoInteracion">JSONObject con la información</param>
        /// <param name="p_syn_punto">Punto de integración guardado</param>
        /// <returns>Mensaje para mostar en el toast</returns>
        string f_str_guardarPuntoIntegracion(JObject p_obj_PuntoInteracion, out syn_puntoIntegracion p_syn_punto);
        /// <summary>
        /// Returns a message string like save does, not a success flag, so callers cannot branch on
        /// it as a boolean.
        /// </summary>
        string f_str_eliminarPuntoIntegracion(int p_int_idPunto);

        /// <summary>
        /// Permite consultar puntos de integración por filtros.
        /// </summary>
        /// <param name="p_str_filtro">Filtro usado para la consulta</param>
        /// <param name="p_str_campos">Campos a consultar</param>
        /// <param name="p_str_orden">Orden establecido</param>
        /// <returns>Data Table con los puntos de integracion</returns>
        DataTable f_dtt_consultarPuntosIntegracion(string p_str_filtro, string p_str_campos, string p_str_orden);

    }
}
