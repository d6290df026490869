/*
 * Links activities to stages; a link can be created from name strings or from the two ids, and
 * queried with a filter, fields and an order.
 */
using System.Data;

namespace renrevan
{
    public interface IActividadEtapa
    {
        string f_str_CrearActividadEtapa(string p_str_actividad_etapa, string p_str_etapa, string p_str_actividad);
        DataTable f_dtt_ConsultarActividadEtapa(string filtro, string campos, string orden);
        string f_str_EditarActividadEtapa(int id_actividadEtapa, string p_str_actividad_etapa, int p_int_Idetapa, int p_int_Idactividad);
        string f_str_CrearActividadEtapaXids(int p_int_idEtapa, int p_int_idActividad);
    }
}
