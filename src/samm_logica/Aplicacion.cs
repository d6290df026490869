using capadatos.samm_datos;

namespace samm_logica
{
    /// <summary>
    /// Actions of the business logic over the whole database.
    /// </summary>
    public class Aplicacion
    {
        /// <summary>
        /// The link tables of the project module: each joins two of its tables through their ids
        /// (id_actividad, [id_documento.proyecto], id_etapa, ...).
        /// </summary>
        private static readonly string[] m_strV_intermedias =
        {
            "pro_actividad_etapa", "pro_actividad_ejecutor", "pro_actividad_calidad", "pro_actividad_factorexito", "pro_actividad_hito",
            "pro_actividad_recursoFisico", "pro_actividadPredecesora", "pro_ejecutores_archivo", "doc_documento_proyecto_ejecutores", "doc_documento_proyecto_etapa"
        };

        /// <summary>
        /// Called once row p_int_id of table p_str_tabla (pro_actividad, pro_etapa, pro_hito, ...) is
        /// deactivated: deletes the rows of the link tables that point at it, those whose column
        /// id_&lt;entidad&gt; (or a role of it, such as id_actividad_origen) holds the id, where the
        /// entity is the table's name after its module prefix (tablas.f_int_eliminarReferencias).
        /// Ids are unique across companies, so neither the user nor the company narrows it.
        /// </summary>
        public static void s_eliminarDatosDeIntermedias(string p_str_tabla, int p_int_id, int p_int_idUsuario, string p_str_eid)
        {
            foreach (string t_str_intermedia in m_strV_intermedias)
                tablas.f_int_eliminarReferencias(t_str_intermedia, p_str_tabla, p_int_id);
        }
    }
}
