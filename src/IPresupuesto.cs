/*
 * Project budget operations: create and edit take a name, code, assigned budget and project
 * percentage, and the query returns a DataTable.
 */
using System.Data;

namespace renrevan
{
    public interface IPresupuesto
    {
        string f_str_CrearProyectoPresupuesto(string p_str_presupuesto, string p_str_presupuesto_codigo, int p_int_presupuestoAsignado, double p_dbl_porcentajeProyectoTotal);
        DataTable f_dtt_ConsultarPresupuesto(string filtro, string campos, string orden);
        /// <summary>
        /// Takes the same fields as creation, plus the id of the budget record to change.
        /// </summary>
        string f_str_EditarProyectoPresupuesto(int id_presupuesto, string p_str_presupuesto, string p_str_presupuesto_codigo, int p_int_presupuestoAsignado, double p_dbl_porcentajeProyectoTotal);
    }
}
