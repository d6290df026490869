/*
 * Declares version queries: requests between versions, client version detail by license, and
 * latest released version.
 */
using capadatos.samm_datos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Data.Common;
using System.Runtime.ExceptionServices;

namespace renrevan.Actualizacion
{
    public interface IActualizacion
    {
        /// <summary>
        /// Both version arguments default to null, so callers may omit either one.
        /// </summary>
        System.Data.DataTable f_dtt_obtenerSolicitudesAcerca(string p_str_versionCliente = null, string p_str_versionLiberada = null);
        DataTable f_dtt_obtenerDetalleVersionCliente(string p_str_licencia);
        string f_str_utlimaVersionLiberada();
    }
}
