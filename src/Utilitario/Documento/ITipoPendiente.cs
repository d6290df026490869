using System.Data;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;

namespace renrevan.Utilitario.Documento
{
    /// <summary>
    /// Proporciona métodos para la gestión de tipos pendientes entre documentos.
    /// </summary>
    /// <remarks>Esta interfaz permite crear, eliminar y consultar relaciones de tipos pendientes entre distintos tipos de documentos.</remarks>
    public interface ITipoPendiente
    {
        /// <summary>
        /// Create takes raw JSON text rather than a JObject, unlike the integration contracts. Both
        /// create and delete answer with a JObject.
        /// </summary>
        JObject f_obj_crearTipoPendiente(string p_str_json);
        JObject f_obj_eliminarTipoPendiente(int p_int_id);
        DataTable f_dtt_consularTipoPendiente(string p_str_filtro, string p_str_campos);
    }
}
