using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Service documents: their subtype and current state. The history of their states is
    /// doc_documento_estadoTipoDocumento.
    /// </summary>
    public class doc_documento : tablaBase
    {
        public int a_int_id_estadoTipoDocumento;
        public int a_int_id_subtipoDocumento;
        public int a_int_id_tercero_cliente;
        public int a_int_id_tercero_proveedor;

        public doc_documento(int p_int_idUsuario) : base("doc_documento", p_int_idUsuario) { }
        public doc_documento(int p_int_id, int p_int_idUsuario) : base("doc_documento", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_documentos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_documento", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>The document type (enu_tipoDocumento) of the document's subtype; 0 when the subtype is missing.</summary>
        public int a_int_id_tipodocumento()
        {
            object t_obj_tipo = Conexion.f_obj_escalar("select id_tipoDocumento from doc_subtipoDocumento where id = @p0", null, a_int_id_subtipoDocumento);
            return t_obj_tipo == null || t_obj_tipo == DBNull.Value ? 0 : Convert.ToInt32(t_obj_tipo);
        }

        /// <summary>
        /// The states a document has passed through, oldest first: id, id_estadoTipoDocumento,
        /// estadoTipoDocumento, estadoTipoDocumento_codigo, id_motivoestado, motivoestado, notas,
        /// fechaModificacion.
        /// </summary>
        public static DataTable f_dtt_estadosXdocumento(int p_int_documento)
        {
            return Conexion.f_dtt_consultar("select h.id, h.id_estadoTipoDocumento, e.estadoTipoDocumento, e.estadoTipoDocumento_codigo, h.id_motivoestado, m.motivoestado, h.notas, h.fechaModificacion"
                + " from doc_documento_estadoTipoDocumento h inner join doc_estadoTipoDocumento e on e.id = h.id_estadoTipoDocumento left join doc_motivoestado m on m.id = h.id_motivoestado"
                + " where h.id_documento = @p0 order by h.id", null, p_int_documento);
        }
    }
}
