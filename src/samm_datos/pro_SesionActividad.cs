using System;
using System.Data;
using System.Linq;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Work sessions of an activity, each done by an executor: a start and a duration in hours. The
    /// sessions of one work share SesionActividad_codigo (the id of the first), one row per executor.
    /// </summary>
    public class pro_SesionActividad : tablaBase
    {
        public int a_int_id_actividad;
        public int a_int_id_ejecutores;
        public int a_int_id_GrupoSesion;
        public double a_dbl_duracion;
        public string a_str_SesionActividad_codigo;
        public string a_str_SesionActividad;
        public string a_str_descripcion;
        public DateTime a_dat_fecha_inicio;
        public bool a_bol_active = true;

        public pro_SesionActividad(int p_int_idUsuario) : base("pro_SesionActividad", p_int_idUsuario) { }
        public pro_SesionActividad(int p_int_id, int p_int_idUsuario) : base("pro_SesionActividad", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_SesionActividades(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_SesionActividad", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        private const string c_str_sesiones = "select s.*, e.ejecutores as pro_ejecutores_ejecutores, ae.id_etapa, pe.[id_documento.proyecto] from pro_SesionActividad s"
            + " left join pro_ejecutores e on e.id = s.id_ejecutores"
            + " left join pro_actividad_etapa ae on ae.id_actividad = s.id_actividad and ae.active = 1"
            + " left join doc_documento_proyecto_etapa pe on pe.id_etapa = ae.id_etapa and pe.active = 1 where s.active = 1";

        /// <summary>Active sessions of an executor, with the executor's name (pro_ejecutores_ejecutores).</summary>
        public static DataTable f_dtt_sesionesXejecutor(int id_ejecutor)
        {
            return Conexion.f_dtt_consultar(c_str_sesiones + " and s.id_ejecutores = @p0 order by s.fecha_inicio, s.id", null, id_ejecutor);
        }

        /// <summary>Active sessions of a project that start between two dates.</summary>
        public static DataTable f_dtt_proyectoSesionesXfechas(DateTime p_dat_fechaInicio, DateTime p_dat_fechafin, int p_int_idproyecto)
        {
            return Conexion.f_dtt_consultar(c_str_sesiones + " and pe.[id_documento.proyecto] = @p0 and s.fecha_inicio >= @p1 and s.fecha_inicio <= @p2 order by s.fecha_inicio, s.id", null, p_int_idproyecto, p_dat_fechaInicio, p_dat_fechafin);
        }

        /// <summary>Active sessions of a project.</summary>
        public static DataTable f_dtt_sesionesProyecto(int p_int_idproyecto)
        {
            return Conexion.f_dtt_consultar(c_str_sesiones + " and pe.[id_documento.proyecto] = @p0 order by s.fecha_inicio, s.id", null, p_int_idproyecto);
        }

        /// <summary>The projects (id_documento.proyecto) of the sessions whose ids come comma separated.</summary>
        public static DataTable f_dtt_proyectosXidsSesiones(string p_str_ids_sesiones)
        {
            object[] t_obj_ids = p_str_ids_sesiones.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => (object)int.Parse(s.Trim())).ToArray();
            if (t_obj_ids.Length == 0) t_obj_ids = new object[] { 0 };
            return Conexion.f_dtt_consultar("select distinct pe.[id_documento.proyecto] from pro_SesionActividad s join pro_actividad_etapa ae on ae.id_actividad = s.id_actividad and ae.active = 1"
                + " join doc_documento_proyecto_etapa pe on pe.id_etapa = ae.id_etapa and pe.active = 1 where s.id in ("
                + string.Join(", ", t_obj_ids.Select((v, i) => "@p" + i)) + ")", null, t_obj_ids);
        }
    }
}
