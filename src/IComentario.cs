/*
 * Declares comment operations: three f_str_crearComentario overloads, an edit call, and queries
 * returning DataTables, either from one query string or by document id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;
using capadatos;

namespace renrevan
{
    public interface IComentario
    {
        /// <summary>
        /// This overload takes a single user string, a bool for active and a document-number
        /// string.
        /// </summary>
        string f_str_crearComentario(int a_int_id, bool a_bol_active, string a_str_documentoComentario, string a_str_documentoComentario_codigo, string a_str_comentario, bool a_bol_recordar, string a_str_documento, string p_str_usuario, int a_int_id_tarea, DateTime a_dat_fechaRecordar_fh, bool a_bol_cerrada, int a_int_id_documentoComentario, int a_int_id_contacto, string str_documentoNumero);
        /// <summary>
        /// Takes a single query string, p_str_consulta, rather than the filter, fields and order
        /// strings used by other query members in these interfaces.
        /// </summary>
        DataTable t_dtr_consultarComentario(string p_str_consulta);
        string f_str_editarComentario(int p_int_idComentario, string a_str_documentoComentario, string a_str_documentoComentario_codigo, string a_str_comentario, bool a_bol_recordar, int a_int_Iddocumento, int p_int_Idusuario, int a_int_id_tarea, DateTime a_dat_fechaRecordar_fh, bool a_bol_cerrada, int a_int_id_documentoComentario, int a_int_id_contacto);
        /// <summary>
        /// This overload takes the users as a List&lt;int&gt; and three dates: recordar, original
        /// and orden.
        /// </summary>
        string f_str_crearComentario(int p_int_id, string p_str_codigoComentario, string p_str_comentario, string p_str_documentoComentario, bool p_bol_recordar, bool p_bol_cerrada, int p_int_idDocumento, List<int> p_arr_usuarios, int p_int_idTarea, DateTime p_dat_fechaRecordar, DateTime p_dat_fechaOriginal, DateTime p_dat_fechaOrden, int p_int_idDocumentoComentario, int p_int_idContacto, int p_int_relevante, int p_int_conRespuesta);
        DataTable f_dtt_ObtenerUltimoComentarioAbierto(int p_int_idDocumento);
        /// <summary>
        /// The third overload takes the whole comment as one JSON string.
        /// </summary>
        string f_str_crearComentario(string p_str_json);
        DataTable f_dtt_obtenerComentariosXDocumento(int p_int_documento);
    }
}
