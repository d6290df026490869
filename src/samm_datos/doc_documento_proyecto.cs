using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Projects: a document (doc_documento, same id, which keeps its dates) with the project's name, description,
    /// estimated dates and budget.
    /// </summary>
    public class doc_documento_proyecto : doc_documento
    {
        public string a_str_nombre;
        public string a_str_descripcion;
        public DateTime a_dat_fechaInicioEstimada_ff;
        public DateTime a_dat_fechaFinEstimada_ff;
        public double a_dbl_presupuesto;

        public doc_documento_proyecto(int p_int_idUsuario) : base("doc_documento.proyecto", p_int_idUsuario) { }
        public doc_documento_proyecto(int p_int_id, int p_int_idUsuario) : base("doc_documento.proyecto", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_proyecto: the columns of the document and of its project row.</summary>
        public static DataTable f_dttdoc_documento_proyectos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documento_proyecto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
