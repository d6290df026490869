/*
 * Models a goods receipt as a doc_documento subtype, passing the base its dotted table name so
 * shared and receipt columns live in one object.
 */
using System;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Goods receipts: a document (doc_documento, same id) with the receipt's own columns.
    /// </summary>
    public class doc_documento_entrada : doc_documento
    {
        public int a_int_id_sucursal;
        public int a_int_id_tercero_transportador;
        public int a_int_id_usuario_recibe;
        public string a_str_telefonoEntrega;
        public string a_str_direccionEntrega;
        public string a_str_asunto;
        public string a_str_solicitante;
        public string a_str_observaciones;
        public bool a_bol_esPorAjuste;

        /// <summary>
        /// Inserted with number 0, a receipt takes its prefix's highest number in the company plus
        /// one, so 41 gives 42.
        /// </summary>
        public doc_documento_entrada(int p_int_idUsuario) : base("doc_documento.entrada", p_int_idUsuario) { }
        public doc_documento_entrada(int p_int_id, int p_int_idUsuario) : base("doc_documento.entrada", p_int_id, p_int_idUsuario) { }
    }
}
