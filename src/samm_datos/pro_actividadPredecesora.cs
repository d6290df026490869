using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Activity [id_actividad.origen] goes before activity [id_actividad.destino]. Read through view_pro_actividadPredecesora,
    /// which names them id_actividad_origen and id_actividad_destino and adds the planned dates of both.
    /// </summary>
    public class pro_actividadPredecesora : tablaBase
    {
        public string a_str_actividadPredecesora;
        public string a_str_actividadPredecesora_codigo;
        public int a_int_id_actividad_origen;
        public int a_int_id_actividad_destino;
        public bool a_bol_active = true;

        public pro_actividadPredecesora(int p_int_idUsuario) : base("pro_actividadPredecesora", p_int_idUsuario) { }
        public pro_actividadPredecesora(int p_int_id, int p_int_idUsuario) : base("pro_actividadPredecesora", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_actividadPredecesoras(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_pro_actividadPredecesora", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
