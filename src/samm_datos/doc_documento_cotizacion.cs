using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Quotes; the row has the id of its document. The fields that doc_documento also has (subtype,
    /// state, prefix, client, dates...) are written to the document when the quote is inserted; the
    /// constructor that loads a quote reads only this table's columns.
    /// </summary>
    public class doc_documento_cotizacion : tablaBase
    {
        public int a_int_id_sucursal;
        public int a_int_id_usuario_asesor;
        public string a_str_email;
        public string a_str_documento_codigo;
        public bool a_bol_esAIU;
        public double a_dbl_procentajeA;
        public double a_dbl_procentajeI;
        public double a_dbl_procentajeU;
        public double a_dbl_valorA;
        public double a_dbl_valorI;
        public double a_dbl_valorU;
        public string a_str_documento_cotizacion;
        public string a_str_contacto;
        public string a_str_cargo;
        public string a_str_telefono;
        public int a_int_id_equipo;
        public int a_int_validez;
        public string a_str_encabezado;
        public string a_str_condiciones;
        public string a_str_notas;
        public bool a_bol_active;
        public int a_int_id_subtipoDocumento;
        public int a_int_id_estadoTipoDocumento;
        public int a_int_id_tercero_cliente;
        public int a_int_id_tercero_proveedor;
        public int a_int_id_documento;
        public string a_str_prefijo;
        public int a_int_documento_numero;
        public DateTime a_dat_fecha_fh;
        public DateTime a_dat_fechaSugerida_fh;
        public DateTime a_dat_fechaLimite_fh;
        public DateTime a_dat_fechaCierre_ff;
        public int a_int_id_prioridadDocumento;
        public int a_int_id_moneda;
        public string a_str_documento;

        public doc_documento_cotizacion(int p_int_idUsuario) : base("doc_documento.cotizacion", p_int_idUsuario) { }
        public doc_documento_cotizacion(int p_int_id, int p_int_idUsuario) : base("doc_documento.cotizacion", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_doc_documento_cotizacion: the row's columns plus doc_documento_cotizacion_documento_codigo,
        /// the document's columns as doc_documento_&lt;column&gt;, and the names of its client, branch and state.</summary>
        public static DataTable f_dttdoc_documento_cotizaciones(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_doc_documento_cotizacion", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// Inserts the quote: first its document (doc_documento) with the fields both have and, when it
        /// has no number, the next number of its prefix in the company; then this table's row with the
        /// document's id, which a_int_id takes. Returns "" or the error text.
        /// </summary>
        public new string f_strInsertar(string uid, string eid, DbTransaction p_trans = null)
        {
            try
            {
                doc_documento t_obj_documento = new doc_documento(m_int_idUsuario);
                foreach (FieldInfo t_fld in typeof(doc_documento).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.Name != "a_int_id"))
                {
                    FieldInfo t_fld_propio = GetType().GetField(t_fld.Name);
                    if (t_fld_propio != null) t_fld.SetValue(t_obj_documento, t_fld_propio.GetValue(this));
                }
                if (t_obj_documento.a_int_documento_numero == 0)
                    t_obj_documento.a_int_documento_numero = Convert.ToInt32(Conexion.f_obj_escalar("select isnull(max(documento_numero), 0) + 1 from doc_documento where eid = @p0 and prefijo = @p1", p_trans, eid ?? "", a_str_prefijo ?? ""));
                string t_str_error = t_obj_documento.f_strInsertar(uid, eid, p_trans);
                if (t_str_error != "") return t_str_error;
                a_int_documento_numero = t_obj_documento.a_int_documento_numero;

                HashSet<string> t_hst_columnas = new HashSet<string>(Conexion.f_dtt_consultar("select * from [doc_documento.cotizacion] where 1 = 0", p_trans).Columns.Cast<DataColumn>().Select(c => c.ColumnName), StringComparer.OrdinalIgnoreCase);
                List<KeyValuePair<string, object>> t_lst = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("id", t_obj_documento.a_int_id),
                    new KeyValuePair<string, object>("eid", eid ?? ""), new KeyValuePair<string, object>("uid", uid ?? "") };
                foreach (FieldInfo t_fld in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.Name.StartsWith("a_") && f.Name.Length > 6 && f.Name[5] == '_'))
                {
                    string t_str_columna = f_str_columna(t_fld.Name);
                    object t_obj_valor = t_fld.GetValue(this);
                    if (t_hst_columnas.Contains(t_str_columna) && !t_lst.Any(k => k.Key.Equals(t_str_columna, StringComparison.OrdinalIgnoreCase)))
                        t_lst.Add(new KeyValuePair<string, object>(t_str_columna, t_obj_valor is DateTime && (DateTime)t_obj_valor == DateTime.MinValue ? DBNull.Value : t_obj_valor ?? DBNull.Value));
                }
                Conexion.f_int_ejecutar("insert into [doc_documento.cotizacion] (" + string.Join(", ", t_lst.Select(k => "[" + k.Key + "]")) + ") values ("
                    + string.Join(", ", t_lst.Select((k, i) => "@p" + i)) + ")", p_trans, t_lst.Select(k => k.Value).ToArray());
                a_int_id = t_obj_documento.a_int_id;
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
