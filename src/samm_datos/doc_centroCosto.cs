/*
 * Binds cost centres to the table base without column fields, adding only constructors and a
 * direct read of doc_centroCosto.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Cost centres, found by their code (centroCosto_codigo).
    /// </summary>
    public class doc_centroCosto : tablaBase
    {
        public doc_centroCosto(int p_int_idUsuario) : base("doc_centroCosto", p_int_idUsuario) { }
        /// <summary>
        /// This overload hands the row id to the base to address an existing centre.
        /// </summary>
        public doc_centroCosto(int p_int_id, int p_int_idUsuario) : base("doc_centroCosto", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_centroCostos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_centroCosto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
