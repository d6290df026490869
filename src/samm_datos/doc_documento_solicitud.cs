/*
 * Holds the request's own columns as public fields on top of doc_documento, bound to table
 * doc_documento.solicitud. Both constructors pass that name and the user id, and the second also
 * passes the row id. The query reads a view instead of the table, so its rows carry the document's
 * columns too.
 */
using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Service requests: a document (doc_documento, same id) with the request's own columns.
    /// </summary>
    public class doc_documento_solicitud : doc_documento
    {
        public int a_int_id_sucursal;
        public string a_str_email;
        public int a_int_id_equipo;
        public int a_int_id_zona;
        public string a_str_solicitante;
        public string a_str_cargo;
        public string a_str_direccion;
        public string a_str_telefono;
        public int a_int_id_departamentoSolicitud;
        public int a_int_id_medioSolicitud;
        public string a_str_motivoServicio;
        /// <summary>
        /// On a new instance this is false, as every int field here starts at 0 and every string at
        /// null.
        /// </summary>
        public bool a_bol_solucion;

        public doc_documento_solicitud(int p_int_idUsuario) : base("doc_documento.solicitud", p_int_idUsuario) { }
        public doc_documento_solicitud(int p_int_id, int p_int_idUsuario) : base("doc_documento.solicitud", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_solicitud: the document's columns, the request's, and doc_documento_solicitud_documento_codigo.</summary>
        public static DataTable f_dttdoc_documento_solicitudes(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            // Filter, order and column list are passed on unchanged with the eid.
            return f_dtt_consultar("view_doc_documento_solicitud", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
