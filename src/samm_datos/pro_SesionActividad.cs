using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Work sessions of an activity, each done by an executor (only the columns the activity relations use).
    /// </summary>
    public class pro_SesionActividad : tablaBase
    {
        public int a_int_id_actividad;
        public int a_int_id_ejecutores;
        public bool a_bol_active = true;

        public pro_SesionActividad(int p_int_idUsuario) : base("pro_SesionActividad", p_int_idUsuario) { }
        public pro_SesionActividad(int p_int_id, int p_int_idUsuario) : base("pro_SesionActividad", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_SesionActividades(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_SesionActividad", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
