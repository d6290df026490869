using capadatos.samm_datos;
using System.Data.Common;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using System.Web;

namespace renrevan.Utilitario.Documento
{
    /// <summary>
    /// Proporciona funcionalidades para consultar el estado de un documento a partir de su tipo y verificar si ese estado está configurado para afectar el inventario.
    /// </summary>
    /// <remarks>Utilice los métodos de esta interfaz para determinar el estado aplicable a un documento según su subtipo, así como para validar si el estado correspondiente tiene la afectación de inventario activada.</remarks>
    public interface IEstadoDocumento
    {
        /// <summary>
        /// Obtiene el estado del documento asociado al subtipo indicado que está configurado para afectar el inventario.
        /// </summary>
        /// <param name="p_int_subtipo">El identificador del subtipo de documento cuyo estado aplicable se desea consultar.</param>
        /// <returns>El identificador del estado que afecta el inventario para el subtipo de documento.</returns>
        int f_int_obtenerEstadoAfectarInventario(int p_int_subtipo);

        /// <summary>
        /// Determina si el estado del documento asociado al subtipo especificado indica que el inventario debe ser afectado.
        /// </summary>
        /// <param name="p_int_subtipo">El identificador del subtipo del documento que se desea verificar.</param>
        /// <returns><see langword="true"/> si el estado asociado es de afectación de inventario; de lo contrario, <see langword="false"/>.</returns>
        bool f_bol_puedeAfectarInventario(int p_int_subtipo);
    }
}
