/*
 * Logs application errors into gen_error. The parameterless constructor binds that table with user
 * id 0, and f_str_insertarError copies its arguments into the fields, stamps the local time and
 * inserts the row.
 */
using System;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The application's error log, table gen_error.
    /// </summary>
    public class errores : tablaBase
    {
        public string a_str_error;
        public string a_str_codigo;
        public string a_str_seguimiento;
        public string a_str_version;
        public string a_str_cliente;
        public int a_int_id_usuario;
        public DateTime a_dat_fecha_fh;

        public errores() : base("gen_error", 0) { }

        /// <summary>Logs one error. Returns "" or the error text of the insert.</summary>
        public string f_str_insertarError(string p_str_error, string p_str_codigo, string p_str_seguimiento, string p_str_version, string p_str_cliente, int p_int_usuario)
        {
            a_str_error = p_str_error;
            a_str_codigo = p_str_codigo;
            a_str_seguimiento = p_str_seguimiento;
            a_str_version = p_str_version;
            a_str_cliente = p_str_cliente;
            a_int_id_usuario = p_int_usuario;
            // Local clock time from DateTime.Now, not UTC.
            a_dat_fecha_fh = DateTime.Now;
            // Replaces the 0 that the constructor passed to tablaBase, so the inherited user id
            // matches the user recorded in a_int_id_usuario.
            m_int_idUsuario = p_int_usuario;
            return f_strInsertar("", "");
        }
    }
}
