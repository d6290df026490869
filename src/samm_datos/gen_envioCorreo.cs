/*
 * Binds the mail-rule table to tablaBase and forwards its query to f_dtt_consultar with the
 * caller's filter, order, columns and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Mail rules: which document state sends mail, and with which strategy (0 = none).
    /// </summary>
    public class gen_envioCorreo : tablaBase
    {
        public int a_int_id_estadoTipodocumento;
        public int a_int_estrategia;
        /// <summary>
        /// No default is set here, unlike doc_tipoPendiente, so a new rule starts false until the
        /// caller sets it.
        /// </summary>
        public bool a_bol_active;

        public gen_envioCorreo(int p_int_idUsuario) : base("gen_envioCorreo", p_int_idUsuario) { }
        public gen_envioCorreo(int p_int_id, int p_int_idUsuario) : base("gen_envioCorreo", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttgen_envioCorreos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("gen_envioCorreo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
