/*
 * Binds the success-factor table to tablaBase. Each constructor passes pro_factorexito and the
 * user id, and f_dttpro_factorexitos reads it with the caller's filter, order, columns and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Success factors of projects: [id_documento.proyecto] is the project's document.
    /// pro_actividad_factorexito links them to activities.
    /// </summary>
    public class pro_factorexito : tablaBase
    {
        public string a_str_factorexito;
        public string a_str_factorexito_codigo;
        /// <summary>
        /// Stores the project's document id, the value by which the session and cost queries in
        /// this layer filter projects.
        /// </summary>
        public int a_int_id_documento_proyecto;
        public bool a_bol_active = true;

        public pro_factorexito(int p_int_idUsuario) : base("pro_factorexito", p_int_idUsuario) { }
        public pro_factorexito(int p_int_id, int p_int_idUsuario) : base("pro_factorexito", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_factorexitos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_factorexito", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
