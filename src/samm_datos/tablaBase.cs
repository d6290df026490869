using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The SQL of every table class. A table class is its a_ fields (a_int_, a_str_, a_bol_, a_dbl_,
    /// a_dat_ + column), its constructors and its query method; this base reads and writes the
    /// fields whose column the table has, with values as parameters. A role key such as
    /// a_int_id_catalogo_equipo is the column [id_catalogo.equipo]. The columns eid, uid,
    /// id_usuarioModifico and fechaModificacion are kept here when the table has them. A subtype
    /// table (doc_documento.solicitud) whose class derives from the class of its base table
    /// (doc_documento) holds a row of both tables under one id: each table gets the fields whose
    /// column it has.
    /// </summary>
    public abstract class tablaBase
    {
        private static readonly ConcurrentDictionary<string, HashSet<string>> m_dic_columnas = new ConcurrentDictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        private readonly string m_str_tabla;
        private readonly string m_str_tablaBase;
        protected int m_int_idUsuario;
        private string m_str_eid = "";
        private string m_str_uid = "";

        public int a_int_id;

        /// <summary>A new, empty row owned by the user.</summary>
        protected tablaBase(string p_str_tabla, int p_int_idUsuario)
        {
            m_str_tabla = p_str_tabla;
            m_int_idUsuario = p_int_idUsuario;
        }

        /// <summary>Loads row p_int_id; a missing row leaves the fields empty.</summary>
        protected tablaBase(string p_str_tabla, int p_int_id, int p_int_idUsuario) : this(p_str_tabla, p_int_idUsuario)
        {
            s_cargar(p_int_id);
        }

        /// <summary>A new, empty row of subtype table p_str_tabla, whose base row goes to p_str_tablaBase.</summary>
        protected tablaBase(string p_str_tabla, string p_str_tablaBase, int p_int_idUsuario) : this(p_str_tabla, p_int_idUsuario)
        {
            m_str_tablaBase = p_str_tablaBase;
        }

        /// <summary>Loads row p_int_id of subtype table p_str_tabla and of p_str_tablaBase; a missing subtype row leaves the fields empty.</summary>
        protected tablaBase(string p_str_tabla, string p_str_tablaBase, int p_int_id, int p_int_idUsuario) : this(p_str_tabla, p_str_tablaBase, p_int_idUsuario)
        {
            s_cargar(p_int_id);
        }

        private void s_cargar(int p_int_id)
        {
            DataTable t_dtt = Conexion.f_dtt_consultar("select * from [" + m_str_tabla + "] where id = @p0", null, p_int_id);
            if (t_dtt.Rows.Count == 0) return;
            if (m_str_tablaBase != null)
                s_asignar(m_str_tablaBase, Conexion.f_dtt_consultar("select * from [" + m_str_tablaBase + "] where id = @p0", null, p_int_id));
            s_asignar(m_str_tabla, t_dtt);
            DataRow t_drw = t_dtt.Rows[0];
            if (t_dtt.Columns.Contains("eid")) m_str_eid = t_drw["eid"].ToString();
            if (t_dtt.Columns.Contains("uid")) m_str_uid = t_drw["uid"].ToString();
        }

        private void s_asignar(string p_str_tabla, DataTable p_dtt)
        {
            if (p_dtt.Rows.Count == 0) return;
            DataRow t_drw = p_dtt.Rows[0];
            foreach (KeyValuePair<FieldInfo, string> t_kvp in fp_lst_campos(p_str_tabla))
                if (p_dtt.Columns.Contains(t_kvp.Value) && t_drw[t_kvp.Value] != DBNull.Value)
                    t_kvp.Key.SetValue(this, f_obj_convertir(t_drw[t_kvp.Value], t_kvp.Key.FieldType));
        }

        public string f_str_getEid() { return m_str_eid; }
        public string f_str_getUid() { return m_str_uid; }

        /// <summary>The column of a field: the name after a_xxx_, with a role key written [id_tabla.rol].</summary>
        public static string f_str_columna(string p_str_campo)
        {
            string t_str_columna = p_str_campo.Substring(6);
            int t_int_rol = t_str_columna.StartsWith("id_") ? t_str_columna.IndexOf('_', 3) : -1;
            return t_int_rol > 0 ? t_str_columna.Substring(0, t_int_rol) + "." + t_str_columna.Substring(t_int_rol + 1) : t_str_columna;
        }

        /// <summary>Converts a database or JSON value to the type of a field.</summary>
        public static object f_obj_convertir(object p_obj_valor, Type p_typ_tipo)
        {
            if (p_obj_valor == null || p_obj_valor == DBNull.Value) return p_typ_tipo.IsValueType ? Activator.CreateInstance(p_typ_tipo) : null;
            if (p_typ_tipo == typeof(bool) && p_obj_valor is string)
            {
                string t_str = ((string)p_obj_valor).Trim();
                return t_str == "1" || t_str.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (p_typ_tipo == typeof(DateTime) && p_obj_valor is string)
                return DateTime.Parse((string)p_obj_valor, System.Globalization.CultureInfo.InvariantCulture);
            if (p_typ_tipo == typeof(byte[]) || p_typ_tipo.IsInstanceOfType(p_obj_valor)) return p_obj_valor;
            return Convert.ChangeType(p_obj_valor, p_typ_tipo, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static HashSet<string> fp_hst_columnas(string p_str_tabla)
        {
            return m_dic_columnas.GetOrAdd(p_str_tabla, t =>
                new HashSet<string>(Conexion.f_dtt_consultar("select * from [" + t + "] where 1 = 0", null).Columns.Cast<DataColumn>().Select(c => c.ColumnName), StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>The a_ fields of this class whose column the table has, with that column.</summary>
        private List<KeyValuePair<FieldInfo, string>> fp_lst_campos(string p_str_tabla)
        {
            HashSet<string> t_hst = fp_hst_columnas(p_str_tabla);
            return GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.Name.StartsWith("a_") && f.Name.Length > 6 && f.Name[5] == '_')
                .Select(f => new KeyValuePair<FieldInfo, string>(f, f_str_columna(f.Name)))
                .Where(k => t_hst.Contains(k.Value)).ToList();
        }

        private static object fp_obj_valorBD(object p_obj_valor)
        {
            if (p_obj_valor is DateTime && (DateTime)p_obj_valor == DateTime.MinValue) return DBNull.Value;
            return p_obj_valor ?? DBNull.Value;
        }

        /// <summary>Column = value pairs of the row, plus the kept columns the table has.</summary>
        private List<KeyValuePair<string, object>> fp_lst_valores(string p_str_tabla, bool p_bol_nuevo, string p_str_uid, string p_str_eid)
        {
            HashSet<string> t_hst = fp_hst_columnas(p_str_tabla);
            List<KeyValuePair<string, object>> t_lst = fp_lst_campos(p_str_tabla).Where(k => k.Value != "id")
                .Select(k => new KeyValuePair<string, object>(k.Value, fp_obj_valorBD(k.Key.GetValue(this)))).ToList();
            Action<string, object> t_act_agregar = (c, v) => { if (t_hst.Contains(c) && !t_lst.Any(k => k.Key.Equals(c, StringComparison.OrdinalIgnoreCase))) t_lst.Add(new KeyValuePair<string, object>(c, v)); };
            if (p_bol_nuevo)
            {
                t_act_agregar("eid", p_str_eid ?? "");
                t_act_agregar("uid", p_str_uid ?? "");
            }
            t_act_agregar("id_usuarioModifico", m_int_idUsuario);
            t_act_agregar("fechaModificacion", DateTime.Now);
            return t_lst;
        }

        /// <summary>Called before each insert, with the insert's company and transaction.</summary>
        protected virtual void s_antesDeInsertar(string p_str_eid, DbTransaction p_trans) { }

        /// <summary>
        /// Inserts the row and sets a_int_id. A subtype row is inserted into its base table first and
        /// then, under the base row's id, into its own (the base row is removed when that fails).
        /// Returns "" or the error text.
        /// </summary>
        public string f_strInsertar(string uid, string eid, DbTransaction p_trans = null)
        {
            try
            {
                s_antesDeInsertar(eid, p_trans);
                List<KeyValuePair<string, object>> t_lst = fp_lst_valores(m_str_tablaBase ?? m_str_tabla, true, uid, eid);
                string t_str_sql = "insert into [" + (m_str_tablaBase ?? m_str_tabla) + "] (" + string.Join(", ", t_lst.Select(k => "[" + k.Key + "]")) + ") values ("
                    + string.Join(", ", t_lst.Select((k, i) => "@p" + i)) + "); select cast(SCOPE_IDENTITY() as int)";
                int t_int_id = Convert.ToInt32(Conexion.f_obj_escalar(t_str_sql, p_trans, t_lst.Select(k => k.Value).ToArray()));
                if (m_str_tablaBase != null)
                {
                    t_lst = fp_lst_valores(m_str_tabla, true, uid, eid);
                    t_lst.Insert(0, new KeyValuePair<string, object>("id", t_int_id));
                    try
                    {
                        Conexion.f_int_ejecutar("insert into [" + m_str_tabla + "] (" + string.Join(", ", t_lst.Select(k => "[" + k.Key + "]")) + ") values ("
                            + string.Join(", ", t_lst.Select((k, i) => "@p" + i)) + ")", p_trans, t_lst.Select(k => k.Value).ToArray());
                    }
                    catch (Exception)
                    {
                        Conexion.f_int_ejecutar("delete from [" + m_str_tablaBase + "] where id = @p0", p_trans, t_int_id);
                        throw;
                    }
                }
                a_int_id = t_int_id;
                m_str_eid = eid ?? "";
                m_str_uid = uid ?? "";
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>Writes the row's fields to row a_int_id (of both tables for a subtype). Returns "" or the error text.</summary>
        public string f_strActualizar(DbTransaction p_trans = null)
        {
            return fp_str_actualizar(t => fp_lst_valores(t, false, null, null), p_trans);
        }

        /// <summary>Writes only a_bol_active (set by the caller). Returns "" or the error text.</summary>
        public string f_strActivar(DbTransaction p_trans = null)
        {
            return fp_str_actualizar(t => fp_lst_valores(t, false, null, null).Where(k => k.Key == "active" || k.Key == "id_usuarioModifico" || k.Key == "fechaModificacion").ToList(), p_trans);
        }

        /// <summary>Updates row a_int_id of the table with the pairs p_fnc_valores gives for it; for a subtype, the base table first and then its own, when it has pairs to write.</summary>
        private string fp_str_actualizar(Func<string, List<KeyValuePair<string, object>>> p_fnc_valores, DbTransaction p_trans)
        {
            if (m_str_tablaBase != null)
            {
                string t_str_error = fp_str_actualizar(m_str_tablaBase, p_fnc_valores(m_str_tablaBase), p_trans);
                List<KeyValuePair<string, object>> t_lst = p_fnc_valores(m_str_tabla);
                return t_str_error != "" || t_lst.Count == 0 ? t_str_error : fp_str_actualizar(m_str_tabla, t_lst, p_trans);
            }
            return fp_str_actualizar(m_str_tabla, p_fnc_valores(m_str_tabla), p_trans);
        }

        private string fp_str_actualizar(string p_str_tabla, List<KeyValuePair<string, object>> p_lst, DbTransaction p_trans)
        {
            try
            {
                string t_str_sql = "update [" + p_str_tabla + "] set " + string.Join(", ", p_lst.Select((k, i) => "[" + k.Key + "] = @p" + i)) + " where id = @p" + p_lst.Count;
                if (Conexion.f_int_ejecutar(t_str_sql, p_trans, p_lst.Select(k => k.Value).Concat(new object[] { a_int_id }).ToArray()) == 0)
                    return "No existe el registro " + a_int_id + " en " + p_str_tabla;
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>The id of the first row (by id) of the table that meets filtro (values @p0, @p1...), in the company when eid is given; 0 when none.</summary>
        public static int f_int_primerID(string p_str_tabla, string p_str_filtro, string p_str_eid, params object[] p_objV_valores)
        {
            DataTable t_dtt = f_dtt_consultar(p_str_tabla, p_str_filtro, "id", "top 1 id", p_str_eid, p_objV_valores);
            return t_dtt.Rows.Count > 0 ? Convert.ToInt32(t_dtt.Rows[0]["id"]) : 0;
        }

        /// <summary>
        /// The query of every table class: select campos (all when empty) from the table where the
        /// company condition, when eid is given and the table is per company, goes before (filtro),
        /// then order by orden. filtro, orden and campos are SQL texts of the caller; a filter of the
        /// data layer's own refers to its values as @p0, @p1, ...
        /// </summary>
        public static DataTable f_dtt_consultar(string p_str_tabla, string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid, params object[] p_objV_valores)
        {
            List<string> t_lst_condiciones = new List<string>();
            List<object> t_lst_valores = new List<object>(p_objV_valores);
            if (!string.IsNullOrEmpty(p_str_eid) && renrevan.Aplicacion.f_bol_tablaMultiempresa(p_str_tabla))
            {
                t_lst_condiciones.Add("eid = @p" + t_lst_valores.Count);
                t_lst_valores.Add(p_str_eid);
            }
            if (!string.IsNullOrWhiteSpace(p_str_filtro)) t_lst_condiciones.Add("(" + p_str_filtro + ")");
            string t_str_sql = "select " + (string.IsNullOrWhiteSpace(p_str_campos) ? "*" : p_str_campos) + " from [" + p_str_tabla + "]"
                + (t_lst_condiciones.Count > 0 ? " where " + string.Join(" and ", t_lst_condiciones) : "")
                + (string.IsNullOrWhiteSpace(p_str_orden) ? "" : " order by " + p_str_orden);
            return Conexion.f_dtt_consultar(t_str_sql, null, t_lst_valores.ToArray());
        }
    }
}
