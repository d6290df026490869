using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using System.Data;

namespace renrevan.Sincronizador
{
    /// <summary>
    /// Proporciona métodos y contratos para la gestión de campos personalizados utilizados como puntos de integración y validación en el sistema.
    /// </summary>
    /// <remarks>Esta interfaz define las operaciones necesarias para crear, actualizar, eliminar y consultar campos personalizados que se emplean en la configuración de integraciones dentro del sistema.</remarks>
    public interface ICampoIntegracion
    {
        /// <summary>
        /// Save and delete return a message string; on save, the stored entity also comes back
        /// through the out parameter. Query takes raw filter, field and order strings.
        /// </summary>
        string f_str_guardarCampoIntegracion(JObject p_obj_campoInteracion, out syn_campoIntegracion p_syn_Campo);
        string f_str_eliminarCampoIntegracion(int p_int_idCampo);
        DataTable f_dtt_consultarCampoIntegracion(string p_str_filtro, string p_str_campos, string p_str_orden);
    }
}
