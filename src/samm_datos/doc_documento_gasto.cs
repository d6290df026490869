using System;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Expenses: a document (doc_documento, same id) with the date, currency and notes of the expense.
    /// </summary>
    public class doc_documento_gasto : doc_documento
    {
        public string a_str_observaciones;

        public doc_documento_gasto(int p_int_idUsuario) : base("doc_documento.gasto", p_int_idUsuario) { }
        public doc_documento_gasto(int p_int_id, int p_int_idUsuario) : base("doc_documento.gasto", p_int_id, p_int_idUsuario) { }
    }
}
