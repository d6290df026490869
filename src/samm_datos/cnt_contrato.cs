/*
 * Binds table cnt_contrato to tablaBase with its number and start and end dates; the overload with
 * an id addresses an existing row.
 */
namespace capadatos.samm_datos
{
    /// <summary>
    /// Service contracts: number and validity.
    /// </summary>
    public class cnt_contrato : tablaBase
    {
        public string a_str_numero;
        public System.DateTime a_dat_fechaInicio_ff;
        public System.DateTime a_dat_fechaFin_ff;

        public cnt_contrato(int p_int_idUsuario) : base("cnt_contrato", p_int_idUsuario) { }
        public cnt_contrato(int p_int_id, int p_int_idUsuario) : base("cnt_contrato", p_int_id, p_int_idUsuario) { }
    }
}
