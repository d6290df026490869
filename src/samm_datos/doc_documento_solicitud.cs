using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Service requests; the row has the id of its document.
    /// </summary>
    public class doc_documento_solicitud : tablaBase
    {
        public int a_int_id_sucursal;
        public string a_str_email;
        public string a_str_documento_codigo;

        public doc_documento_solicitud(int p_int_idUsuario) : base("doc_documento.solicitud", p_int_idUsuario) { }
        public doc_documento_solicitud(int p_int_id, int p_int_idUsuario) : base("doc_documento.solicitud", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_solicitud: the row's columns plus doc_documento_solicitud_documento_codigo.</summary>
        public static DataTable f_dttdoc_documento_solicitudes(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documento_solicitud", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
