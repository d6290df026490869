using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Quotes; the row has the id of its document.
    /// </summary>
    public class doc_documento_cotizacion : tablaBase
    {
        public int a_int_id_sucursal;
        public int a_int_id_usuario_asesor;
        public string a_str_email;
        public string a_str_documento_codigo;
        public bool a_bol_esAIU;
        public double a_dbl_procentajeA;
        public double a_dbl_procentajeI;
        public double a_dbl_procentajeU;

        public doc_documento_cotizacion(int p_int_idUsuario) : base("doc_documento.cotizacion", p_int_idUsuario) { }
        public doc_documento_cotizacion(int p_int_id, int p_int_idUsuario) : base("doc_documento.cotizacion", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_cotizacion: the row's columns plus doc_documento_cotizacion_documento_codigo.</summary>
        public static DataTable f_dttdoc_documento_cotizaciones(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documento_cotizacion", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
