using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Stages of projects, each with planned, projected and real start and end dates, its order,
    /// how much of it is done and its share of the budget. doc_documento_proyecto_etapa links it to
    /// its project.
    /// </summary>
    public class pro_etapa : tablaBase
    {
        public string a_str_etapa;
        public string a_str_etapa_codigo;
        public string a_str_descripcion;
        public DateTime a_dat_fechaInicioPlaneada_ff;
        public DateTime a_dat_fechaInicioProyectada_ff;
        public DateTime a_dat_fechaInicioReal_ff;
        public DateTime a_dat_fechaFinPlaneada_ff;
        public DateTime a_dat_fechaFinProyectada_ff;
        public DateTime a_dat_fechaFinReal_ff;
        public int a_int_orden;
        public int a_int_completado;
        public double a_dbl_porcentajePresupuesto;
        public double a_dbl_valorPresupuesto;
        public bool a_bol_active = true;

        public pro_etapa(int p_int_idUsuario) : base("pro_etapa", p_int_idUsuario) { }
        public pro_etapa(int p_int_id, int p_int_idUsuario) : base("pro_etapa", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_etapas(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_etapa", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
