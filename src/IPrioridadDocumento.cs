/*
 * Queries document priorities into a DataTable using filter and field-list strings.
 */
using System.Data;

namespace renrevan
{
    public interface IPrioridadDocumento
    {
        DataTable f_dtt_consultarPrioridad(string filtro, string campos);
    }
}
