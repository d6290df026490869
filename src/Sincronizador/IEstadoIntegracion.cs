using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using System.Data;

namespace renrevan.Sincronizador
{
    /// <summary>
    /// Proporciona métodos para gestionar la asociación entre puntos de integración (PDI) y estados de tipos de documento.
    /// </summary>
    /// <remarks>Esta interfaz define operaciones para guardar, eliminar y consultar relaciones entre PDI y estados.</remarks>
    public interface IEstadoIntegracion
    {
        /// <summary>
        /// Links integration points to document-type states. Save returns a message and hands back
        /// the stored link through the out parameter.
        /// </summary>
        string f_str_guardarEstadoIntegracion(JObject p_obj_estadoInteracion, out syn_puntoIntegracion_estadoTipoDocumento p_syn_estado);
        string f_str_eliminarEstadoIntegracion(int p_int_idEstado);
        DataTable f_dtt_consultarEstadoIntegracion(string p_str_filtro, string p_str_campos, string p_str_orden);
    }
}
