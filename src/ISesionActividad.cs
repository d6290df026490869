/*
 * Schedules activity sessions. Each session has an activity, executor, session group, duration,
 * code, name, description and start date. Sessions can be queried by executor, project, date range
 * or a set of session ids.
 */
using System;
using System.Data;

namespace renrevan
{
    public interface ISesionActividad
    {
        string f_str_crear_SesionActividad(int p_int_idActividad, int p_int_idejecutor, int p_int_idgruposesion, double p_dbl_duracion, string p_str_sesionactividad_codigo, string p_str_sesionactividad, string p_str_descripcion, DateTime p_dat_fechaInicio);
        string f_str_editar_sesionActividad(int id, int p_int_idActividad, int p_int_idejecutor, int p_int_idgruposesion, double p_dbl_duracion, string p_str_sesionactividad_codigo, string p_str_sesionactividad, string p_str_descripcion, DateTime p_dat_fechaInicio);
        DataTable f_dtt_consultarSesionActividad(string filtro, string campos);
        DataTable f_dtt_sesionActividadXejecutores(int p_int_idEjecutor);

        /// <summary>
        /// Deactivates the session with that id.
        /// </summary>
        string f_str_ActivarDesactivarSesionActividad(int id);
        DataTable f_dtt_proyectoSesionesXfecha(DateTime p_dat_fechaInicio, DateTime p_dat_fechafin, int p_int_idproyecto);
        DataTable f_dtt_consultarSesionXidproyecto(int p_int_idproyecto);
        /// <summary>
        /// The session ids arrive as a single string rather than as a list.
        /// </summary>
        DataTable f_dtt_consultarProyectosXidsSesiones(string p_str_ids_sesiones);
        DataTable f_dtt_consultar_sesionesXfechas(string consulta);
        /// <summary>
        /// Assigns an executor to a session, or removes one, one pair at a time by session id and
        /// executor id.
        /// </summary>
        string f_str_asignar_ejecutor_sesion(int id_sesion, int p_int_id_ejecutor);
        string f_str_desasignar_ejecutor_sesion(int id_sesion, int p_int_id_ejecutor);
    }
}
