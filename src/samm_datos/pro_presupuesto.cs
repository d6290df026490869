using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Budgets of projects: a name, a code, the amount assigned and its share of the project's total.
    /// </summary>
    public class pro_presupuesto : tablaBase
    {
        public string a_str_presupuesto;
        public string a_str_presupuesto_codigo;
        public int a_int_presupuestoAsignado;
        public double a_dbl_porcentajeProyectoTotal;

        public pro_presupuesto(int p_int_idUsuario) : base("pro_presupuesto", p_int_idUsuario) { }
        public pro_presupuesto(int p_int_id, int p_int_idUsuario) : base("pro_presupuesto", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_presupuestos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_presupuesto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
