using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Work orders: a document (doc_documento, same id) with the order's own columns.
    /// </summary>
    public class doc_documento_ot : doc_documento
    {
        public int a_int_id_sucursal;
        public int a_int_id_usuario_coordinador;
        public string a_str_email;
        public bool a_bol_active;
        public int a_int_id_tipoServicio;
        public int a_int_id_equipo;
        public string a_str_documento_ot;
        public string a_str_contacto;
        public string a_str_cargo;
        public string a_str_telefono;
        public string a_str_fax;
        public string a_str_direccionUbicacion;
        public string a_str_motivoServicio;
        public bool a_bol_enTaller;
        public string a_str_diagnosticoInicial;
        public double a_dbl_duracionEstimada;
        public System.DateTime a_dat_fechaGarantia_ff;
        public System.DateTime a_dat_fechaCompromiso_fh;
        public string a_str_trabajos;
        public string a_str_recomendaciones;
        public string a_str_compromisos;
        public string a_str_reclamacionFabrica;
        public double a_dbl_porcentajeCliente;
        public double a_dbl_porcentajeDistribuidor;
        public double a_dbl_porcentajeFabricante;
        public bool a_bol_segunTempario;
        public bool a_bol_distribuyeCentros;
        public int a_int_id_motivoCancelacion;
        public int a_int_id_sistema;
        public int a_int_id_departamentoSolicitud;
        public int a_int_id_contrato;
        public int a_int_id_zona;

        public doc_documento_ot(int p_int_idUsuario) : base("doc_documento.ot", p_int_idUsuario) { }
        public doc_documento_ot(int p_int_id, int p_int_idUsuario) : base("doc_documento.ot", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_ot: the document's columns, the order's, and doc_documento_ot_documento_codigo.</summary>
        public static DataTable f_dttdoc_documento_otes(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documento_ot", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>The CMM code of order p_int_id: the first column of the row of id p_int_id in the
        /// view p_str_vista (sel_doc_CMM_general).</summary>
        public static DataTable f_dtt_CMM(int p_int_id, string p_str_vista)
        {
            return Conexion.f_dtt_consultar("select * from " + p_str_vista + " where id = @p0", null, p_int_id);
        }

        /// <summary>
        /// The data to reopen order p_int_idOT as a warranty order, as codes (one row): subtipoDocumento,
        /// prioridadDocumento, tercero_cliente, sucursal, equipo, contacto, cargo, telefono, email,
        /// motivoServicio, and documento_padre (prefix-number of the order). No row when the order is missing.
        /// </summary>
        public static DataSet f_dts_datosOTGarantia(int p_int_idOT)
        {
            DataTable t_dtt = Conexion.f_dtt_consultar("select s.subtipoDocumento_codigo as subtipoDocumento, isnull(p.prioridadDocumento_codigo, '') as prioridadDocumento, isnull(c.tercero_codigo, '') as tercero_cliente,"
                + " su.sucursal_codigo as sucursal, e.equipo_serial as equipo, t.contacto, t.cargo, t.telefono, t.email, t.motivoServicio, d.prefijo, d.documento_numero"
                + " from [doc_documento.ot] t inner join doc_documento d on d.id = t.id left join doc_subtipoDocumento s on s.id = d.id_subtipoDocumento left join doc_prioridadDocumento p on p.id = d.id_prioridadDocumento"
                + " left join ter_tercero c on c.id = d.[id_tercero.cliente] left join ter_sucursal su on su.id = t.id_sucursal left join equ_equipo e on e.id = t.id_equipo where t.id = @p0", null, p_int_idOT);
            t_dtt.Columns.Add("documento_padre");
            foreach (DataRow t_drw in t_dtt.Rows) t_drw["documento_padre"] = t_drw["prefijo"] + "-" + t_drw["documento_numero"];
            t_dtt.Columns.Remove("prefijo");
            t_dtt.Columns.Remove("documento_numero");
            DataSet t_dts = new DataSet();
            t_dts.Tables.Add(t_dtt);
            return t_dts;
        }
    }
}
