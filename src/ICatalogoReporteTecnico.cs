using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using samm_logica;
using System.Data;
using capadatos;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Lookup data used to build technical reports.
    /// </summary>
    public interface ICatalogoReporteTecnico
    {
        DataTable f_dtt_obtenerBodegas();
        DataTable f_dtt_obtenerCentrosCosto();
        DataTable f_dtt_obtenerTiposDocumento();
        DataTable f_dtt_obtenerTextosDefecto();
        JArray f_jar_obtenerRepuestos();

        /// <summary>
        /// Obtiene las actividades del documento ot y programación. Si encuentra la programación, retorna el listado. Si no encuentra la programación, entonces obtiene
        /// el contrato y trae el listado de actividades del contrato.
        /// </summary>
        DataTable f_dtt_obtenerActividadesXid(int p_int_idOT, int p_int_idProgramacion);
    }
}
