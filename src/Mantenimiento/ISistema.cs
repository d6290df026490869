using capadatos.samm_datos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using renrevan.Modelos.Catalogo;
using System.Collections.Generic;
using System.Data.Common;

namespace renrevan.Mantenimiento
{
    /// <summary>
    /// Returns the systems linked to one equipment id as a typed list rather than a DataTable.
    /// </summary>
    public interface ISistema
    {

        /// <summary>
        /// Obtiene los sistemas que estan asociados a un equipo especifico
        /// </summary>
        /// <param name="p_int_idEquipo">ID del equipo</param>
        /// <returns>Lista con los sistemas del equipo</returns>
        List<SistemaXEquipo> f_obj_obtenerSistemasXEquipo(int p_int_idEquipo);

    }
}
