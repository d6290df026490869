/*
 * Declares one grouped-data query taking a filter and a home-block detail id passed as a string.
 */
using capadatos;
using System.Data;

namespace renrevan
{
    public interface IDatosDashBoard
    {
        DataTable f_dtt_getDatosAgrupadosGenerico(string filtro, string id_detalleBloqueHome);
    }
}
