/*
 * Keeps overrides for App_GlobalResources string resources as gen_config rows of module
 * "gui_recursos", named "recurso:" + file + "|" + key. They are cached for one minute in a static
 * dictionary keyed file + U+001F + key. Readers call f_str_aplicarValorGuardado or the listing
 * methods, which merge embedded values with overrides and add keys that exist only in
 * configuration. s_guardarTextoRecurso writes a row and then clears the cache, so the next read
 * reloads from configuration.
 */
using capadatos.samm_datos;
using renrevan.Modelos.Utilitario;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace renrevan.Utilitario.Recursos
{
    public class Recursos
    {
        //parametros ini
        private const string c_str_moduloConfiguracion = "gui_recursos";
        /// <summary>
        /// Prefix of every configuration name handled here. Rows of the module without it are
        /// ignored when loading.
        /// </summary>
        private const string c_str_prefijoConfiguracion = "recurso:";
        /// <summary>
        /// Value passed to f_strInsertar for every new configuration row.
        /// </summary>
        private const string c_str_eidConfiguracionGlobal = "01";
        /// <summary>
        /// Guards rebuilding the cache and invalidating it, so these two steps never interleave.
        /// </summary>
        private static readonly object m_obj_bloqueRecursos = new object();
        /// <summary>
        /// Null means not loaded yet or invalidated by a save. A reload replaces the whole
        /// dictionary rather than changing it in place.
        /// </summary>
        private static Dictionary<string, string> m_dct_valoresGuardados;
        /// <summary>
        /// Expiry time in UTC. MinValue forces the next read to reload.
        /// </summary>
        private static DateTime m_dtm_expiraCacheRecursos = DateTime.MinValue;
        //parametros fin


        //metodos ini

        private static string f_str_claveRecurso(string p_str_archivo, string p_str_key)
        {
            // Example: "res_a" and "Titulo" give "res_a" + U+001F + "Titulo". Other methods find a
            // file's overrides by the prefix file + U+001F.
            return p_str_archivo + "\u001F" + p_str_key;
        }

        private static string f_str_claveConfiguracion(string p_str_archivo, string p_str_key)
        {
            // Example: "recurso:res_a|Titulo". s_guardarTextoRecurso rejects names longer than 300
            // characters.
            return c_str_prefijoConfiguracion + p_str_archivo + "|" + p_str_key;
        }

        /// <summary>
        /// Double-checked loading: the unlocked check avoids locking on a warm cache, and the
        /// second check inside the lock makes only one thread rebuild. The returned dictionary is
        /// the shared cached instance, not a copy.
        /// </summary>
        internal static Dictionary<string, string> f_dct_obtenerValoresGuardados()
        {
            if (m_dct_valoresGuardados == null || DateTime.UtcNow >= m_dtm_expiraCacheRecursos)
            {
                lock (m_obj_bloqueRecursos)
                {
                    if (m_dct_valoresGuardados == null || DateTime.UtcNow >= m_dtm_expiraCacheRecursos)
                    {
                        Dictionary<string, string> _dct_resultado = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        try
                        {
                            DataTable _obj_tabla = gen_config.f_dttgen_configes("active=1 and modulo='" + c_str_moduloConfiguracion + "'", "", "config,valor", "");
                            foreach (DataRow _obj_fila in _obj_tabla.Rows)
                            {
                                string _str_config = _obj_fila["config"].ToString();
                                if (!_str_config.StartsWith(c_str_prefijoConfiguracion, StringComparison.OrdinalIgnoreCase))
                                    continue;
                                // The name is split at the first '|', so a key may itself contain
                                // '|' but a file name cannot.
                                string _str_recurso = _str_config.Substring(c_str_prefijoConfiguracion.Length);
                                int _int_separador = _str_recurso.IndexOf('|');
                                // Rows with an empty file or an empty key are skipped. Example:
                                // "recurso:|x" has the separator at 0, and "recurso:res_a|" has it
                                // at the end.
                                if (_int_separador <= 0 || _int_separador == _str_recurso.Length - 1)
                                    continue;
                                string _str_archivo = _str_recurso.Substring(0, _int_separador);
                                string _str_key = _str_recurso.Substring(_int_separador + 1);
                                // When rows repeat a file/key pair, compared ignoring case, the
                                // last row read wins.
                                _dct_resultado[f_str_claveRecurso(_str_archivo, _str_key)] = _obj_fila["valor"].ToString();
                            }
                        }
                        catch (Exception)
                        {
                        }
                        m_dct_valoresGuardados = _dct_resultado;
                        m_dtm_expiraCacheRecursos = DateTime.UtcNow.AddMinutes(1);
                    }
                }
            }
            return m_dct_valoresGuardados;
        }

        public static string f_str_aplicarValorGuardado(string p_str_archivo, string p_str_key, string p_str_valorBase)
        {
            string _str_valor;
            // A saved override wins even when it is an empty string. Only a missing key falls back
            // to p_str_valorBase.
            return f_dct_obtenerValoresGuardados().TryGetValue(f_str_claveRecurso(p_str_archivo, p_str_key), out _str_valor) ? _str_valor : p_str_valorBase;
        }

        /// <summary>
        /// Validates the arguments, then updates the newest active row with the same configuration
        /// name, or inserts one if none exists. A null value is stored as an empty string. The
        /// cache is cleared only after the write succeeds.
        /// </summary>
        public static void s_guardarTextoRecurso(string p_str_archivo, string p_str_key, string p_str_valor, string p_str_uid, int p_int_idUsuario)
        {
            if (string.IsNullOrWhiteSpace(p_str_archivo) || string.IsNullOrWhiteSpace(p_str_key))
                throw new ArgumentException("El archivo y la clave del recurso son obligatorios.");
            if (p_str_valor != null && p_str_valor.Length > 1000)
                throw new ArgumentException("El valor del recurso no puede superar los 1000 caracteres.");

            string _str_config = f_str_claveConfiguracion(p_str_archivo, p_str_key);
            if (_str_config.Length > 300)
                throw new ArgumentException("El nombre del recurso supera el tamaño permitido.");

            // Single quotes are doubled so that the name can sit inside the quoted literal of the
            // filter string.
            string _str_configSQL = _str_config.Replace("'", "''");
            DataTable _obj_configuraciones = gen_config.f_dttgen_configes("active=1 and modulo='" + c_str_moduloConfiguracion + "' and config='" + _str_configSQL + "'", "id desc", "id", "");

            string _str_resultado;
            if (_obj_configuraciones.Rows.Count > 0)
            {
                // With the "id desc" order, Rows[0] is the row with the highest id; older
                // duplicates are left unchanged.
                gen_config _obj_config = new gen_config(Convert.ToInt32(_obj_configuraciones.Rows[0]["id"]), p_int_idUsuario);
                _obj_config.a_str_valor = p_str_valor ?? string.Empty;
                _str_resultado = _obj_config.f_strActualizar((DbTransaction)null);
            }
            else
            {
                gen_config _obj_config = new gen_config(p_int_idUsuario);
                _obj_config.a_str_config = _str_config;
                _obj_config.a_str_modulo = c_str_moduloConfiguracion;
                _obj_config.a_str_valor = p_str_valor ?? string.Empty;
                _obj_config.a_str_descripcion = "Recurso de App_GlobalResources";
                _obj_config.a_int_idObjeto = 0;
                _str_resultado = _obj_config.f_strInsertar(p_str_uid, c_str_eidConfiguracionGlobal, (DbTransaction)null);
            }
            // gen_config reports failure as a message string, and any non-empty message is raised
            // as an exception before the cache is touched.
            if (!string.IsNullOrEmpty(_str_resultado))
                throw new InvalidOperationException(_str_resultado);
            // Clearing inside the lock makes the next f_dct_obtenerValoresGuardados call rebuild
            // from configuration, including this write.
            lock (m_obj_bloqueRecursos)
            {
                m_dct_valoresGuardados = null;
                m_dtm_expiraCacheRecursos = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Lists manifest resource names of the form "Resources.X.resources" as "X", sorted
        /// ignoring case. Example: "Resources.res_a.resources" gives "res_a". The length check
        /// skips names such as "Resources.resources" that would leave no name.
        /// </summary>
        public static List<string> f_lst_obtenerArchivosRecursos()
        {
            Assembly _obj_ensamblado = Assembly.Load("App_GlobalResources");
            List<string> _lst_archivos = new List<string>();
            foreach (string _str_recurso in _obj_ensamblado.GetManifestResourceNames())
            {
                if (!_str_recurso.StartsWith("Resources.", StringComparison.OrdinalIgnoreCase) ||
                    !_str_recurso.EndsWith(".resources", StringComparison.OrdinalIgnoreCase) ||
                    _str_recurso.Length <= "Resources.".Length + ".resources".Length)
                    continue;
                _lst_archivos.Add(_str_recurso.Substring("Resources.".Length, _str_recurso.Length - "Resources.".Length - ".resources".Length));
            }
            _lst_archivos.Sort(StringComparer.OrdinalIgnoreCase);
            return _lst_archivos;
        }

        /// <summary>
        /// Lists one file's texts for CurrentUICulture, with parent-culture fallback, applying
        /// overrides. Keys that exist only in configuration are then added, and the list is sorted
        /// by key. f_obj_obtenerTodosLosTextosRecursos catches any exception thrown here.
        /// </summary>
        public static List<Recurso> f_lst_obtenerTextosRecursoXArchivo(string p_str_archivo)
        {
            ResourceManager _obj_recursosLocalizados = new ResourceManager("Resources." + p_str_archivo, Assembly.Load("App_GlobalResources"));
            ResourceSet _obj_conjuntoRecursosLocalizados = _obj_recursosLocalizados.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
            IDictionaryEnumerator _obj_enumeradorRecursoLocalizados = _obj_conjuntoRecursosLocalizados.GetEnumerator();
            List<Recurso> _lst_recurso = new List<Recurso>();
            while (_obj_enumeradorRecursoLocalizados.MoveNext())
            {
                string _str_key = (string)_obj_enumeradorRecursoLocalizados.Key;
                _lst_recurso.Add(new Recurso()
                {
                    m_str_key = _str_key,
                    m_str_valor = f_str_aplicarValorGuardado(p_str_archivo, _str_key, (string)_obj_enumeradorRecursoLocalizados.Value)
                });
            }

            Dictionary<string, Recurso> _dct_recursos = new Dictionary<string, Recurso>(StringComparer.OrdinalIgnoreCase);
            // Keys are deduplicated ignoring case; a later entry replaces an earlier one.
            foreach (Recurso _obj_recurso in _lst_recurso) _dct_recursos[_obj_recurso.m_str_key] = _obj_recurso;
            string _str_prefijo = p_str_archivo + "\u001F";
            foreach (KeyValuePair<string, string> _par_valor in f_dct_obtenerValoresGuardados())
            {
                if (!_par_valor.Key.StartsWith(_str_prefijo, StringComparison.OrdinalIgnoreCase))
                    continue;
                string _str_key = _par_valor.Key.Substring(_str_prefijo.Length);
                // Embedded keys already carry their override, so only keys missing from the
                // embedded set are added here.
                if (!_dct_recursos.ContainsKey(_str_key))
                    _dct_recursos.Add(_str_key, new Recurso { m_str_key = _str_key, m_str_valor = _par_valor.Value });
            }
            _lst_recurso = new List<Recurso>(_dct_recursos.Values);
            _lst_recurso.Sort(delegate (Recurso p_obj_izquierdo, Recurso p_obj_derecho) {
                return StringComparer.OrdinalIgnoreCase.Compare(p_obj_izquierdo.m_str_key, p_obj_derecho.m_str_key);
            });
            return _lst_recurso;
        }

        /// <summary>
        /// Collects the texts of every resource file. A file that throws is recorded in
        /// m_lst_archivosIgnorados, and the texts of the other files are still collected.
        /// </summary>
        public static ResultadoRecursosArchivo f_obj_obtenerTodosLosTextosRecursos()
        {
            ResultadoRecursosArchivo _obj_resultado = new ResultadoRecursosArchivo();
            List<string> _lst_archivos = f_lst_obtenerArchivosRecursos();
            _obj_resultado.m_int_cantidadArchivos = _lst_archivos.Count;

            foreach (string _str_archivo in _lst_archivos)
            {
                try
                {
                    List<Recurso> _lst_recursos = f_lst_obtenerTextosRecursoXArchivo(_str_archivo);
                    foreach (Recurso _obj_recurso in _lst_recursos)
                    {
                        _obj_resultado.m_lst_recursos.Add(new RecursoArchivo
                        {
                            m_str_archivo = _str_archivo,
                            m_str_key = _obj_recurso.m_str_key,
                            m_str_valor = _obj_recurso.m_str_valor
                        });
                    }
                }
                catch (Exception)
                {
                    _obj_resultado.m_lst_archivosIgnorados.Add(_str_archivo);
                }
            }

            // The dictionary is fetched once so that every comparison during the sort uses the
            // same snapshot, even if the cache expires meanwhile.
            Dictionary<string, string> t_dct_valoresGuardados = f_dct_obtenerValoresGuardados();
            _obj_resultado.m_lst_recursos.Sort(delegate(RecursoArchivo p_obj_izquierdo, RecursoArchivo p_obj_derecho) {
                bool _bol_izquierdoGuardado = t_dct_valoresGuardados.ContainsKey(
                    f_str_claveRecurso(p_obj_izquierdo.m_str_archivo, p_obj_izquierdo.m_str_key));
                bool _bol_derechoGuardado = t_dct_valoresGuardados.ContainsKey(
                    f_str_claveRecurso(p_obj_derecho.m_str_archivo, p_obj_derecho.m_str_key));

                // Overridden entries sort first. Example: an overridden res_b/X comes before an
                // unchanged res_a/A; ties are ordered by file, then key, ignoring case.
                if (_bol_izquierdoGuardado != _bol_derechoGuardado)
                    return _bol_izquierdoGuardado ? -1 : 1;

                int _int_orden = StringComparer.OrdinalIgnoreCase.Compare(
                    p_obj_izquierdo.m_str_archivo, p_obj_derecho.m_str_archivo);
                return _int_orden != 0 ? _int_orden :
                    StringComparer.OrdinalIgnoreCase.Compare(p_obj_izquierdo.m_str_key, p_obj_derecho.m_str_key);
            });

            return _obj_resultado;
        }
        //metodos fin
    }
}
