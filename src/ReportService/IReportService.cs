using renrevan.Modelos.ReportService;
using renrevan.Modelos.Utilitario;

namespace renrevan.ReportService
{
    /// <summary>
    /// Interfaz que define los métodos disponibles para generar y obtener reportes en el sistema.
    /// </summary>
    /// <remarks>Esta interfaz establece el contrato para servicios encargados de obtener reportes y personalizar su formato y filtrado. Es útil para implementar módulos de reportería que requieran flexibilidad en la generación y visualización de información, así como para facilitar la extensibilidad y pruebas unitarias de los servicios de reportes.</remarks>
    public interface IReportService
    {
        /// <summary>
        /// Obtiene un reporte con un objeto especifico
        /// </summary>
        /// <param name="p_int_idReporte">Id del reporte a utilizar</param>
        /// <param name="p_int_idObjeto">Objeto a mostrar</param>

        /// <returns>Formato estándar que contiene el archivo del reporte y su descripción</returns>
        ArchivoBaseModel f_obj_generarReporte(int p_int_idReporte, int p_int_idObjeto);

        /// <summary>
        /// Permite obtener el reporte con el formato estandar
        /// </summary>
        /// <param name="filtroReporte">Objeto con toda la información necesaria para ejecutar el reporte</param>
        /// <returns>Retorna el archivo y las propiedades necesarios para descargar y visualizar el reporte.</returns>
        ArchivoBaseModel f_obj_generarReporte(FiltroReporteModelo filtroReporte);
        /// <summary>
        /// The object id is nullable here, while the generate overload takes a plain int. The
        /// string result is returned as text, not parsed.
        /// </summary>
        string f_str_obtenerReportesXCategorias(string p_str_codigo, int? p_int_idObjeto);
    }
}
