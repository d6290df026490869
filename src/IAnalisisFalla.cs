using System.Data;
using Newtonsoft.Json.Linq;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Failure analyses for equipment, returned whole or filtered by equipment catalog.
    /// </summary>
    public interface IAnalisisFalla
    {
        /// <summary>
        /// Obtiene los análisis de falla habilitados 
        /// </summary>
        /// <returns>Tabla con lista de análisis de falla</returns>
        DataTable f_dtt_obtenerAnalisisFalla();

        /// <summary>
        /// Obtiene los análisis de falla configurados habilitados para un equipo
        /// </summary>
        /// <param name="p_int_idCatalogoEquipo">Catálogo de equipos</param>
        /// <returns>Tabla con lista de análisis de falla</returns>
        DataTable f_dtt_obtenerAnalisisFalla(int p_int_idCatalogoEquipo);

        /// <summary>
        /// Crea un análisis de falla
        /// </summary>
        /// <param name="p_job_analisisFalla">Objeto json con datos del análisis de falla</param>
        /// <param name="p_obj_analisisFalla">Instancia del análisis de falla creado</param>
        /// <returns>Mensaje con campos de prefijo faltantes, null en caso de éxito</returns>
        string f_str_crearAnalisisFalla(JObject p_job_analisisFalla, out equ_analisisFalla p_obj_analisisFalla);

        /// <summary>
        /// Actualiza un análisis de falla
        /// </summary>
        /// <param name="p_job_analisisFalla">Objeto json con datos del análisis de falla</param>
        /// <param name="p_obj_analisisFalla">Instancia del análisis de falla actualizado</param>
        /// <returns>Mensaje de errores, null en caso de éxito</returns>
        string f_str_actualizarAnalisisFalla(JObject p_job_analisisFalla, out equ_analisisFalla p_obj_analisisFalla);
        /// <summary>
        /// The result flag tells whether the delete succeeded, and the message comes back through
        /// the out parameter.
        /// </summary>
        bool f_bol_eliminarAnalisisFalla(int p_int_idAnalisisFalla, out string p_str_rta);
    }
}
