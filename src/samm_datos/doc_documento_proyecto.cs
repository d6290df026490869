using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Projects: the row has the id of its document (doc_documento) and holds the project's name,
    /// description, estimated dates and budget.
    /// </summary>
    public class doc_documento_proyecto : tablaBase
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

        /// <summary>
        /// Inserts the project row of document p_int_idDocumento (the row takes the document's id),
        /// then writes its fields. Returns "" or the error text.
        /// </summary>
        public string f_strInsertar(int p_int_idDocumento, string uid, string eid)
        {
            try
            {
                Conexion.f_int_ejecutar("insert into [doc_documento.proyecto] (id, eid, uid) values (@p0, @p1, @p2)", null, p_int_idDocumento, eid ?? "", uid ?? "");
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            a_int_id = p_int_idDocumento;
            return f_strActualizar();
        }
    }
}
