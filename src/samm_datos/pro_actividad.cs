/*
 * Binds the activity table to tablaBase. Both constructors pass the name pro_actividad and the
 * user id, and the second also passes a row id. The static query reads the table with the caller's
 * filter, order, columns and eid.
 */
using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Activities of a project's stages, with planned and projected start and end dates (pro_actividad_etapa links each to its stage).
    /// </summary>
    public class pro_actividad : tablaBase
    {
        public string a_str_actividad;
        public string a_str_actividad_codigo;
        public string a_str_descripcionDetallada;
        public DateTime a_dat_fechainicioPlaneada;
        public DateTime a_dat_fechainicioProyectada;
        public double a_dbl_duracion;
        public DateTime a_dat_fechaTerminacionPlaneada;
        public DateTime a_dat_fechaTerminacionProyectada;
        /// <summary>
        /// New instances start active. The session and cost queries in this layer reach activities
        /// only through active pro_actividad_etapa rows.
        /// </summary>
        public bool a_bol_active = true;

        public pro_actividad(int p_int_idUsuario) : base("pro_actividad", p_int_idUsuario) { }
        public pro_actividad(int p_int_id, int p_int_idUsuario) : base("pro_actividad", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_actividades(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_actividad", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
