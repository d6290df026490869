using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Progress reports of an executor on an activity session: a start, a duration in hours, a text and a progress percentage.
    /// </summary>
    public class pro_reporteActividad : tablaBase
    {
        public int a_int_id_actividad;
        public int a_int_id_sesionActividad;
        public int a_int_id_ejecutores;
        public int a_int_id_sucursal;
        public DateTime a_dat_fechaInicio;
        public double a_dbl_duracion;
        public string a_str_texto;
        public double a_dbl_porcentajeAvance;
        public bool a_bol_active = true;

        public pro_reporteActividad(int p_int_idUsuario) : base("pro_reporteActividad", p_int_idUsuario) { }
        public pro_reporteActividad(int p_int_id, int p_int_idUsuario) : base("pro_reporteActividad", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_reporteActividades(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_reporteActividad", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>Active reports of an executor, other than report p_int_idExcluido, that overlap the span from p_dat_inicio to p_dat_fin.</summary>
        public static DataTable f_dtt_cruces(int p_int_idEjecutor, DateTime p_dat_inicio, DateTime p_dat_fin, int p_int_idExcluido)
        {
            DataTable t_dtt = Conexion.f_dtt_consultar("select id, fechaInicio, duracion from pro_reporteActividad where active = 1 and id_ejecutores = @p0 and id <> @p1 and fechaInicio < @p2", null, p_int_idEjecutor, p_int_idExcluido, p_dat_fin);
            foreach (DataRow t_drw in t_dtt.Select())
                if (DateTime.Parse(t_drw["fechaInicio"].ToString()).AddHours(double.Parse(t_drw["duracion"].ToString())) <= p_dat_inicio) t_drw.Delete();
            t_dtt.AcceptChanges();
            return t_dtt;
        }

        /// <summary>Cost of the active reports of a project: each report's hours times its executor's cost.</summary>
        public static double f_dbl_costoProyecto(int p_int_idProyecto)
        {
            object t_obj = Conexion.f_obj_escalar("select sum(r.duracion * e.costo) from pro_reporteActividad r join pro_ejecutores e on e.id = r.id_ejecutores"
                + " where r.active = 1 and r.id_actividad in (select ae.id_actividad from pro_actividad_etapa ae join doc_documento_proyecto_etapa pe on pe.id_etapa = ae.id_etapa and pe.active = 1"
                + " where ae.active = 1 and pe.[id_documento.proyecto] = @p0)", null, p_int_idProyecto);
            return t_obj == null || t_obj == DBNull.Value ? 0 : Convert.ToDouble(t_obj);
        }
    }
}
