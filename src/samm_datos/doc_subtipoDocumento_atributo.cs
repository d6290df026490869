using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The attributes of each document subtype: the attributes (cat_atributo) are kept per subtype,
    /// so this reads them through view_doc_subtipoDocumento_atributo (id_subtipoDocumento,
    /// id_atributo and the attribute's cat_atributo_atributo, cat_atributo_atributo_codigo,
    /// cat_atributo_requerido).
    /// </summary>
    public static class doc_subtipoDocumento_atributo
    {
        public static DataTable f_dttdoc_subtipoDocumento_atributos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return tablaBase.f_dtt_consultar("view_doc_subtipoDocumento_atributo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
