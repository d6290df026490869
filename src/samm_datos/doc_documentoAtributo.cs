namespace capadatos.samm_datos
{
    /// <summary>
    /// The value of an attribute on a document (text, or a chosen option).
    /// </summary>
    public class doc_documentoAtributo : tablaBase
    {
        public int a_int_id_documento;
        public int a_int_id_atributo;
        public int a_int_id_opcionAtributo;
        public string a_str_documentoAtributo;
        public string a_str_documentoAtributo_codigo;

        public doc_documentoAtributo(int p_int_idUsuario) : base("doc_documentoAtributo", p_int_idUsuario) { }
        public doc_documentoAtributo(int p_int_id, int p_int_idUsuario) : base("doc_documentoAtributo", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documentoAtributo: the row's columns plus the attribute's cat_atributo_atributo and cat_atributo_atributo_codigo.</summary>
        public static System.Data.DataTable f_dttdoc_documentoAtributos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documentoAtributo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
