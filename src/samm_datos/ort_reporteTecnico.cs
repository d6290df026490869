/*
 * Stores technicians' service reports and gathers the raw SQL steps around them: linking a report
 * to an order and technician, finding a document's next state, recording a delivered quantity and
 * listing a client's orders. Each static method sends parameterised SQL through Conexion, with @p0
 * onward matching the values in order, and none needs an instance.
 */
using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Technicians' service reports; the orders and technicians a report covers are its ort_programacion rows.
    /// </summary>
    public class ort_reporteTecnico : tablaBase
    {
        public string a_str_reporteTecnico_codigo;
        public string a_str_numero;
        public DateTime a_dat_fechainicio_fh;
        public double a_dbl_duracion;
        public string a_str_trabajos;
        public string a_str_trabajosComentario;
        public string a_str_recomendaciones;
        public string a_str_recomendacionesComentario;
        public string a_str_diagnostico;
        public string a_str_diagnosticoComentario;
        public string a_str_compromisos;
        public string a_str_compromisosComentario;
        public bool a_bol_recordarRecomendaciones;
        public bool a_bol_recordarCompromisos;
        public string a_str_comentario;
        public string a_str_latitud;
        public string a_str_longitud;
        public int a_int_id_canalAtencion;
        public bool a_bol_controlTiempos;
        public int a_int_id_usuario;

        public ort_reporteTecnico(int p_int_idUsuario) : base("ort_reporteTecnico", p_int_idUsuario) { }
        public ort_reporteTecnico(int p_int_id, int p_int_idUsuario) : base("ort_reporteTecnico", p_int_id, p_int_idUsuario) { }
        public static DataTable f_dttort_reporteTecnicos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        { return f_dtt_consultar("ort_reporteTecnico", p_str_filtro, p_str_orden, p_str_campos, p_str_eid); }

        /// <summary>Ties report p_int_idReporte to order p_int_idOt and technician p_int_idUsuario (a programming row of type p_int_tipo).</summary>
        public static int f_int_programar(int p_int_idReporte, int p_int_idOt, int p_int_idUsuario, int p_int_tipo, DateTime p_dat_desde, string p_str_eid, string p_str_uid)
        {
            // The seven values follow the column list, so eid goes to @p0 and desde_fh to @p6; the
            // result is what f_int_ejecutar returns for the insert.
            return Conexion.f_int_ejecutar("insert into ort_programacion (eid, uid, [id_documento.ot], id_usuario, id_tipoProgramacion, id_reporteTecnico, desde_fh) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                null, p_str_eid, p_str_uid, p_int_idOt, p_int_idUsuario, p_int_tipo, p_int_idReporte, p_dat_desde);
        }

        /// <summary>The state that follows the document's current one (next orden of its document type), or 0.</summary>
        public static int f_int_estadoSiguiente(int p_int_idDocumento)
        {
            // The subtype gives the document type; among that type's active states, the one with
            // the lowest orden above the current state's orden wins. For example, with the current
            // state at orden 2 and active states at orden 1, 3 and 5, the result is the state with
            // orden 3.
            object l_obj = Conexion.f_obj_escalar("select top 1 e.id from doc_documento d inner join doc_subtipoDocumento s on s.id = d.id_subtipoDocumento inner join doc_estadoTipoDocumento a on a.id = d.id_estadoTipoDocumento " +
                "inner join doc_estadoTipoDocumento e on e.id_tipoDocumento = s.id_tipoDocumento and e.orden > a.orden where d.id = @p0 and e.active = 1 order by e.orden", null, p_int_idDocumento);
            // When there is no later active state, the query finds no row, and the result is 0.
            return l_obj == null || l_obj == DBNull.Value ? 0 : Convert.ToInt32(l_obj);
        }

        /// <summary>Sets the executed quantity of item p_int_idItem of document p_int_idDocumento.</summary>
        public static int f_int_entregarItem(int p_int_idDocumento, int p_int_idItem, double p_dbl_cantidad)
        {
            // Both ids must match, so an item of another document is left alone. The value
            // replaces the executed quantity; it is not added to it.
            return Conexion.f_int_ejecutar("update doc_itemDocumento set cantidadEjecutado = @p0 where id = @p1 and id_documento = @p2", null, p_dbl_cantidad, p_int_idItem, p_int_idDocumento);
        }

        /// <summary>Work orders of the client of user p_int_idUsuario.</summary>
        public static DataTable f_dtt_serviciosCliente(int p_int_idUsuario, string p_str_eid)
        {
            // The eid is matched as a prefix (eid followed by %), and the newest id comes first.
            return Conexion.f_dtt_consultar("select id, documento_codigo, id_estadoTipoDocumento, motivoServicio, fecha_fh from view_doc_documento_ot where eid like @p0 and [id_tercero.cliente] = (select [id_tercero.cliente] from seg_usuario where id = @p1) order by id desc",
                null, p_str_eid + "%", p_int_idUsuario);
        }
    }
}
