using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// General helpers: texts, lists, JSON onto table objects and answers.
    /// </summary>
    public class Miscelanea
    {
        protected int idUsuarioActual;
        protected string eid;
        protected string uid;

        public Miscelanea() { }

        public Miscelanea(int idUsuarioActual, string eid, string uid)
        {
            this.idUsuarioActual = idUsuarioActual;
            this.eid = eid;
            this.uid = uid;
        }

        /// <summary>The plural of a name: s after a vowel, es after a consonant.</summary>
        public static string f_str_plural(string p_str_palabra)
        {
            return p_str_palabra + ("aeiouAEIOU".IndexOf(p_str_palabra[p_str_palabra.Length - 1]) >= 0 ? "s" : "es");
        }

        /// <summary>A text repeated p_int_veces times (none when the count is 0 or less).</summary>
        public static string f_str_repetircaracteres(int p_int_veces, string p_str_caracter)
        {
            return p_int_veces > 0 ? string.Concat(Enumerable.Repeat(p_str_caracter, p_int_veces)) : "";
        }

        /// <summary>The text without accents (á -> a, ñ -> n, ...).</summary>
        public static string f_str_quitarTildesTexto(string p_str_texto)
        {
            return new string(p_str_texto.Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).Normalize(NormalizationForm.FormC);
        }

        /// <summary>The values of one column of a table, separated by commas.</summary>
        public static string f_str_campoToComas(DataTable p_dtt_tabla, string p_str_campo)
        {
            return string.Join(",", p_dtt_tabla.Rows.Cast<DataRow>().Select(r => r[p_str_campo].ToString()));
        }

        /// <summary>The rows of a table, each as its columns' values separated by p_str_separador, one a line.</summary>
        public static string f_str_DataTableADelimitadorString(DataTable p_dtt_tabla, string p_str_separador)
        {
            return string.Join(Environment.NewLine, p_dtt_tabla.Rows.Cast<DataRow>().Select(r => string.Join(p_str_separador, r.ItemArray.Select(v => v.ToString()))));
        }

        /// <summary>The values of one column of a table as a list.</summary>
        public static ArrayList f_lis_tablaALista(DataTable p_dtt_tabla, string p_str_campo)
        {
            return new ArrayList(p_dtt_tabla.Rows.Cast<DataRow>().Select(r => r[p_str_campo]).ToList());
        }

        /// <summary>The items of a list separated by commas.</summary>
        public static string f_str_arraylistSeparadoporCaracter(ArrayList p_lis_id)
        {
            return string.Join(",", p_lis_id.Cast<object>().Select(o => o.ToString()));
        }

        /// <summary>Whether a text is a JSON array; the array comes back in p_jar_seleccionados.</summary>
        public static bool t_bol_esJArray(string p_str_texto, out JArray p_jar_seleccionados)
        {
            p_jar_seleccionados = null;
            try
            {
                p_jar_seleccionados = JArray.Parse(p_str_texto ?? "");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The answer of an operation: {"respuesta": "ok"|"fallo", "id", "mensaje"}. It is ok when
        /// p_str_mensaje (the error text of the operation) is empty and the id is set; its message is
        /// then p_str_exito, else p_str_fallo followed by the error text.
        /// </summary>
        public static JObject f_job_generarRespuesta(int p_int_id, string p_str_exito, string p_str_fallo, string p_str_mensaje)
        {
            bool t_bol_ok = string.IsNullOrEmpty(p_str_mensaje) && p_int_id > 0;
            return new JObject
            {
                ["respuesta"] = (t_bol_ok ? renrevan.respuesta.ok : renrevan.respuesta.fallo).ToString(),
                ["id"] = p_int_id,
                ["mensaje"] = t_bol_ok ? p_str_exito : (p_str_fallo + (string.IsNullOrEmpty(p_str_mensaje) ? "" : " " + p_str_mensaje)).Trim()
            };
        }

        /// <summary>
        /// Fills a table object (built by the caller) from JSON: each key that names one of the
        /// table's columns (as [id_tabla.rol] or id_tabla_rol) sets that field. Then every column the
        /// table requires must hold a value. Returns "" or the error text.
        /// </summary>
        public string f_str_validarJSONObjeto(JObject p_job_Json, string p_str_tabla, ref object p_obj_validado)
        {
            Dictionary<string, FieldInfo> t_dic_campos = new Dictionary<string, FieldInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (FieldInfo t_fld in p_obj_validado.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.Name.StartsWith("a_") && f.Name.Length > 6 && f.Name[5] == '_'))
            {
                t_dic_campos[tablaBase.f_str_columna(t_fld.Name)] = t_fld;
                t_dic_campos[t_fld.Name.Substring(6)] = t_fld;
            }
            foreach (JProperty t_jpr in p_job_Json.Properties())
            {
                FieldInfo t_fld;
                if (!t_dic_campos.TryGetValue(t_jpr.Name, out t_fld)) continue;
                try
                {
                    object t_obj_valor = t_jpr.Value.Type == JTokenType.Null ? null : (t_jpr.Value as JValue)?.Value ?? t_jpr.Value.ToString();
                    if (t_obj_valor is string && t_fld.FieldType != typeof(string) && ((string)t_obj_valor).Trim() == "") t_obj_valor = null;
                    t_fld.SetValue(p_obj_validado, tablaBase.f_obj_convertir(t_obj_valor, t_fld.FieldType));
                }
                catch (Exception)
                {
                    return "schema|El campo " + t_jpr.Name + " no tiene un valor valido: " + t_jpr.Value;
                }
            }
            DataView t_dtv_requeridos = new DataView(columnas.f_dtt_columnas(p_str_tabla)) { RowFilter = "requerido = 1" };
            foreach (DataRowView t_drv in t_dtv_requeridos)
            {
                string t_str_columna = t_drv["columna"].ToString();
                FieldInfo t_fld;
                if (!t_dic_campos.TryGetValue(t_str_columna, out t_fld)) continue;
                object t_obj_valor = t_fld.GetValue(p_obj_validado);
                bool t_bol_vacio = t_obj_valor == null || (t_obj_valor is string && ((string)t_obj_valor).Trim() == "")
                    || (t_obj_valor is DateTime && (DateTime)t_obj_valor == DateTime.MinValue)
                    || (t_obj_valor is int && (int)t_obj_valor == 0 && t_str_columna.StartsWith("id", StringComparison.OrdinalIgnoreCase));
                if (t_bol_vacio)
                    return "schema|Es requerido el campo " + t_str_columna + " no null/vacio";
            }
            return "";
        }

        /// <summary>
        /// The address of the web site that serves the current request (scheme, host and the
        /// application's path, without a final "/"), so that mails can point at its images. Empty
        /// outside a request.
        /// </summary>
        public static string f_str_sitioWeb()
        {
            System.Web.HttpRequest t_req = System.Web.HttpContext.Current?.Request;
            return t_req == null ? "" : (t_req.Url.GetLeftPart(UriPartial.Authority) + t_req.ApplicationPath).TrimEnd('/');
        }

        /// <summary>
        /// The fields of table p_str_tabla (its dotted name) as {"campos": [{columna, requerido}]},
        /// requerido = 1 for those a record must hold. Each dynamic filter whose key is columna or
        /// requerido keeps only the fields whose value is the filter's; other keys are left out. No
        /// table (empty name) gives no fields.
        /// </summary>
        public JObject f_job_consultarCampos(string p_str_tabla, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos)
        {
            JArray t_jar_campos = new JArray();
            if (!string.IsNullOrEmpty(p_str_tabla))
            {
                DataTable t_dtt = columnas.f_dtt_columnas(p_str_tabla);
                IEnumerable<DataRow> t_ien_filas = t_dtt.Rows.Cast<DataRow>();
                foreach (KeyValuePair<string, string> t_kvp in p_lst_filtrosDinamicos ?? new List<KeyValuePair<string, string>>())
                    if (t_dtt.Columns.Contains(t_kvp.Key))
                        t_ien_filas = t_ien_filas.Where(r => r[t_kvp.Key].ToString() == t_kvp.Value).ToList();
                foreach (DataRow t_drw in t_ien_filas)
                    t_jar_campos.Add(new JObject { ["columna"] = t_drw["columna"].ToString(), ["requerido"] = Convert.ToInt32(t_drw["requerido"]) });
            }
            return new JObject { ["campos"] = t_jar_campos };
        }
    }
}
