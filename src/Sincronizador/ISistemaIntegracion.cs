using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using System.Data;

namespace renrevan.Sincronizador
{
    /// <summary>
    /// Proporciona métodos para gestionar la integración de sistemas dentro de la aplicación.
    /// </summary>
    /// <remarks>Esta interfaz define las operaciones para guardar, eliminar y consultar sistemas integrados.</remarks>
    public interface ISistemaIntegracion
    {
        /// <summary>
        /// Same shape as the other integration contracts: save returns a message plus the stored
        /// entity, delete returns a message, and query returns a DataTable.
        /// </summary>
        string f_str_guardarSistemaIntegracion(JObject p_obj_sistemaInteracion, out syn_sistemaIntegrar p_syn_sistema);
        string f_str_eliminarSistemaIntegracion(int p_int_idsistema);
        DataTable f_dtt_consultarSistemaIntegracion(string p_str_filtro, string p_str_campos, string p_str_orden);
    }
}
