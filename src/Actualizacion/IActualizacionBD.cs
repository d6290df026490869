using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace renrevan.Actualizacion
{
    /// <summary>
    /// Contract for bringing the database schema up to date. The returned tuple pairs the outcome
    /// with a version string. Compare the outcome against the named members of
    /// ResultadoActualizacionBD rather than by numeric range: the values echo HTTP status codes,
    /// but Fallos is 201 and still means the update ran with failures, so a "below 300 is success"
    /// check would misread it. YaActualizada is its own outcome, separate from Exitosa, so callers
    /// that treat it as an error will report a failure when there was simply nothing to apply.
    /// Custom scripts run only when the flag is passed as true; the default is false.
    /// </summary>
    public interface IActualizacionBD
    {
        /// <summary>
        /// Obtiene o establece la versión actual de la base de datos.
        /// </summary>
        /// <remarks>Use esta propiedad para consultar o actualizar el identificador de versión de la base de datos que la aplicación
        /// está utilizando. El valor debe ser una cadena que represente la versión actual. No utilice esta propiedad para realizar migraciones u operaciones
        /// administrativas relacionadas con actualizaciones de versión.</remarks>
        string m_str_versionBDActual { get; set; }

        /// <summary>
        /// Ejecuta la actualización de la base de datos de forma asíncrona y devuelve el resultado de la operación junto con la versión actualizada.
        /// </summary>
        /// <param name="p_bol_ejecutarPersonalizados">Indica si se deben ejecutar scripts personalizados durante la actualización de la base de datos. Establezca en <see langword="true"/> para incluir scripts personalizados; de lo contrario, establezca en <see langword="false"/>.</param>
        /// <returns>Una tarea que representa la operación asíncrona. El resultado de la tarea contiene una tupla con el resultado de la actualización de la base de datos y la versión actualizada.</returns>
        Task<(ResultadoActualizacionBD, string)> f_dpl_actualizarBD(bool p_bol_ejecutarPersonalizados = false);
    }

    /// <summary>
    /// Representa los posibles resultados de una operación de actualización de la base de datos.
    /// </summary>
    /// <remarks>Este enumerado se utiliza para comunicar si una actualización de la base de datos se realizó correctamente o si no se pudo aplicar por diversas razones, incluidos problemas de red, restricciones de permisos o errores inesperados. Los valores pueden usarse para controlar la lógica de la aplicación y mostrar mensajes adecuados al usuario.</remarks>
    public enum ResultadoActualizacionBD
    {
        /// <summary>
        /// Indica que la operación se completó correctamente.
        /// </summary>
        Exitosa = 200,
        /// <summary>
        /// Indica que la actualización se ejecutó con fallos.
        /// </summary>
        Fallos = 201,
        /// <summary>
        /// Indica que el usuario, token o licencia no están permitidos para dar servicio.
        /// </summary>
        UsuarioNoPermitido = 401,
        /// <summary>
        /// Indica que la base de datos ya está actualizada a la última versión disponible.
        /// </summary>
        YaActualizada = 402,
        /// <summary>
        /// Indica que ocurrió un error general durante la actualización de la base de datos.
        /// </summary>
        FalloGeneral = 403,
        /// <summary>
        /// Indica que ocurrió un error al intentar descargar los scripts de actualización de la base de datos.
        /// </summary>
        FalloDescargaScrips = 500
    }
}
