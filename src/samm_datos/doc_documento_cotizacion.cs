using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Quotes: a document (doc_documento, same id) with the quote's own columns.
    /// </summary>
    public class doc_documento_cotizacion : doc_documento
    {
        public int a_int_id_sucursal;
        public int a_int_id_usuario_asesor;
        public string a_str_email;
        public bool a_bol_esAIU;
        public double a_dbl_procentajeA;
        public double a_dbl_procentajeI;
        public double a_dbl_procentajeU;
        public double a_dbl_valorA;
        public double a_dbl_valorI;
        public double a_dbl_valorU;
        public string a_str_documento_cotizacion;
        public string a_str_contacto;
        public string a_str_cargo;
        public string a_str_telefono;
        public int a_int_id_equipo;
        public int a_int_validez;
        public string a_str_encabezado;
        public string a_str_condiciones;
        public string a_str_notas;
        public bool a_bol_active;

        public doc_documento_cotizacion(int p_int_idUsuario) : base("doc_documento.cotizacion", p_int_idUsuario) { }
        public doc_documento_cotizacion(int p_int_id, int p_int_idUsuario) : base("doc_documento.cotizacion", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_cotizacion: the row's columns plus doc_documento_cotizacion_documento_codigo,
        /// the document's columns as doc_documento_&lt;column&gt;, and the names of its client, branch and state.</summary>
        public static DataTable f_dttdoc_documento_cotizaciones(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documento_cotizacion", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
