using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Priorities of each document type, with their code and response time in hours.
    /// </summary>
    public class doc_prioridadDocumento : tablaBase
    {
        public int a_int_tiempoRespuesta;

        public doc_prioridadDocumento(int p_int_idUsuario) : base("doc_prioridadDocumento", p_int_idUsuario) { }
        public doc_prioridadDocumento(int p_int_id, int p_int_idUsuario) : base("doc_prioridadDocumento", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_prioridadDocumentos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_prioridadDocumento", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
