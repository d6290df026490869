using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Work orders; the row has the id of its document.
    /// </summary>
    public class doc_documento_ot : tablaBase
    {
        public int a_int_id_sucursal;
        public int a_int_id_usuario_coordinador;
        public string a_str_email;
        public string a_str_documento_codigo;

        public doc_documento_ot(int p_int_idUsuario) : base("doc_documento.ot", p_int_idUsuario) { }
        public doc_documento_ot(int p_int_id, int p_int_idUsuario) : base("doc_documento.ot", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_ot: the row's columns plus doc_documento_ot_documento_codigo.</summary>
        public static DataTable f_dttdoc_documento_otes(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documento_ot", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
