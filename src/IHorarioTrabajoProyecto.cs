/*
 * Declares query and creation of a project's weekly work schedule.
 */
using System.Data;

namespace renrevan
{
    public interface IHorarioTrabajoProyecto
    {
        DataTable f_dtt_consultar_horario_trabajo_proyecto(string consulta, string campos);

        /// <summary>
        /// Each weekday and holidays take a separate string.
        /// </summary>
        string f_str_crear_horarioTrabajoProyecto(int p_int_idproyecto, string p_str_lunes, string p_str_martes, string p_str_miercoles, string p_str_jueves, string p_str_viernes, string p_str_sabado, string p_str_domingo, string p_str_festivos);
    }
}
