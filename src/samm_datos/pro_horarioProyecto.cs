using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// A project's working days: one column per day name (lunes ... domingo) holding si or no, and festivos for holidays.
    /// </summary>
    public class pro_horarioProyecto : tablaBase
    {
        public int a_int_id_documento_proyecto;
        public string a_str_lunes, a_str_martes, a_str_miercoles, a_str_jueves, a_str_viernes, a_str_sabado, a_str_domingo, a_str_festivos;
        public bool a_bol_active = true;

        public pro_horarioProyecto(int p_int_idUsuario) : base("pro_horarioProyecto", p_int_idUsuario) { }
        public pro_horarioProyecto(int p_int_id, int p_int_idUsuario) : base("pro_horarioProyecto", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_horarioProyectos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_horarioProyecto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
