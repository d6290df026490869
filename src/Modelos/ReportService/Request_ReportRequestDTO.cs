using System.Collections.Generic;

namespace renrevan.Modelos.ReportService
{
    /// <summary>
    /// Modelo dto que es usado para consumir la api de reportes
    /// </summary>
    public class FiltroReporteModelo
    {
        public int IdReporte { get; set; }
        public int? IdObjeto { get; set; }     //valor con el cual se busca en la cosulta del maestro y en las dependencias del reporte  
        public string Formato { get; set; }
        public string Tabla { get; set; }     // Aqui va la tabla o campor con los cuales se cruza el id del reporte en caso de que el id del reporte en el maestro del reporte sea 0
                                              //Ejemplo: @Tabla = "v_ccp_ruta"  @COndiciones = "cvis_cseq = 200"
        public List<ParametroReporteModelo> Parametros { get; set; }

        /// <summary>
        /// Defaults: PDF format, empty Tabla and no parameters. Parametros is never null unless
        /// reassigned.
        /// </summary>
        public FiltroReporteModelo()
        {
            this.Formato = "PDF";
            this.Tabla = string.Empty;
            this.Parametros = new List<ParametroReporteModelo>();
        }
    }

    /// <summary> DO NOT USE THIS 
    /// Only for Serialize to ReportServiceDTO
    /// </summary>
    internal class ParameterReportDTO
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public string Value2 { get; set; }
    }

    /// <summary>
    /// Use This Model in the post request
    /// </summary>
    public class ParametroReporteModelo
    {
        public int Id { get; set; }
        public string Valor { get; set; }
        public string Valor2 { get; set; }
    }

    /// <summary>
    /// DO NOT USE THIS, ONLY USED TO SERIALIZE
    /// </summary>
    internal class ReportFilterDTO
    {
        public int? IdObject { get; set; }
        public string Format { get; set; }
        public string Code { get; set; }
        public List<ParameterReportDTO> Parameters { get; set; }
    }
}
