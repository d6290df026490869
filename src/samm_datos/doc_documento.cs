using System;
using System.Data;
using System.Data.Common;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Service documents: their subtype and current state, prefix-number (and version), code, the
    /// document they were made from (id_documento) and the motive of their state; their dates,
    /// priority, currency, description and the totals of their items (Documento.f_str_totalizarDocumento).
    /// The history of their states is doc_documento_estadoTipoDocumento. The table of each kind of
    /// document (doc_documento.solicitud...) is a subtype of this one: its class derives from this class.
    /// </summary>
    public class doc_documento : tablaBase
    {
        public int a_int_id_estadoTipoDocumento;
        public int a_int_id_subtipoDocumento;
        public int a_int_id_tercero_cliente;
        public int a_int_id_tercero_proveedor;
        public int a_int_id_documento;
        public int a_int_id_motivoestado;
        public int a_int_id_prioridadDocumento;
        public int a_int_id_usuario_asignado;
        public string a_str_prefijo;
        public int a_int_documento_numero;
        public int a_int_version;
        public string a_str_documento_codigo;
        public DateTime a_dat_fechaCierre_ff;
        public DateTime a_dat_fecha_fh;
        public DateTime a_dat_fechaSugerida_fh;
        public DateTime a_dat_fechaLimite_fh;
        public int a_int_id_moneda;
        public string a_str_documento;
        public double a_dbl_subtotal;
        public double a_dbl_iva;
        public double a_dbl_total;

        public doc_documento(int p_int_idUsuario) : base("doc_documento", p_int_idUsuario) { }
        public doc_documento(int p_int_id, int p_int_idUsuario) : base("doc_documento", p_int_id, p_int_idUsuario) { }
        /// <summary>A new document of the kind whose table is p_str_tabla (doc_documento.solicitud...).</summary>
        protected doc_documento(string p_str_tabla, int p_int_idUsuario) : base(p_str_tabla, "doc_documento", p_int_idUsuario) { }
        /// <summary>Loads document p_int_id of the kind whose table is p_str_tabla; none (id 0) when it is not of that kind.</summary>
        protected doc_documento(string p_str_tabla, int p_int_id, int p_int_idUsuario) : base(p_str_tabla, "doc_documento", p_int_id, p_int_idUsuario) { }

        /// <summary>A document inserted without number takes the next one of its prefix in the company.</summary>
        protected override void s_antesDeInsertar(string p_str_eid, DbTransaction p_trans)
        {
            if (a_int_documento_numero == 0)
                a_int_documento_numero = Convert.ToInt32(Conexion.f_obj_escalar("select isnull(max(documento_numero), 0) + 1 from doc_documento where eid = @p0 and prefijo = @p1", p_trans, p_str_eid ?? "", a_str_prefijo ?? ""));
        }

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
   
        /// <summary>
        /// The documents to send: the active ones of the company of subtype p_str_idSubtipoDocumento in
        /// state p_str_idEstadoTipoDocumento (both ids), then their active items. Any id that is not a
        /// number gives no documents.
        /// </summary>
        public static DataSet f_dts_documentosEnviar(string p_str_idSubtipoDocumento, string p_str_idEstadoTipoDocumento, string eid, int idUsuarioActual)
        {
            int t_int_subtipo, t_int_estado;
            if (!int.TryParse(p_str_idSubtipoDocumento, out t_int_subtipo) || !int.TryParse(p_str_idEstadoTipoDocumento, out t_int_estado)) t_int_subtipo = t_int_estado = -1;
            string t_str_documentos = "select id from doc_documento where eid = @p0 and active = 1 and id_subtipoDocumento = @p1 and id_estadoTipoDocumento = @p2";
            DataSet t_dts = new DataSet();
            DataTable t_dtt_documentos = Conexion.f_dtt_consultar("select * from doc_documento where id in (" + t_str_documentos + ") order by id", null, eid, t_int_subtipo, t_int_estado);
            DataTable t_dtt_items = Conexion.f_dtt_consultar("select * from doc_itemDocumento where active = 1 and id_documento in (" + t_str_documentos + ") order by id_documento, id", null, eid, t_int_subtipo, t_int_estado);
            t_dtt_documentos.TableName = "doc_documento";
            t_dtt_items.TableName = "doc_itemDocumento";
            t_dts.Tables.Add(t_dtt_documentos);
            t_dts.Tables.Add(t_dtt_items);
            return t_dts;
        }

        /// <summary>
        /// The documents of the company to synchronise: each active document whose current state an
        /// active integration point listens to (syn_puntoIntegracion_estadoTipoDocumento), as
        /// id_documento, id_puntoIntegracion.
        /// </summary>
        public static DataTable f_dtt_documentosASincronizar(string eid)
        {
            return Conexion.f_dtt_consultar("select d.id as id_documento, p.id_puntoIntegracion from doc_documento d inner join syn_puntoIntegracion_estadoTipoDocumento p on p.id_estadoTipoDocumento = d.id_estadoTipoDocumento"
                + " where d.eid = @p0 and p.eid = @p0 and d.active = 1 and p.active = 1 order by d.id, p.id_puntoIntegracion", null, eid);
        }
    }
}
