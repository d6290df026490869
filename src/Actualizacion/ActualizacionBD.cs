/*
 * Upgrades the database schema by downloading script groups from the IDAE API, unzipping them and
 * running their SQL folder by folder. The constructor reads the current database version from the
 * versionbd general parameter, where a leading C marks the newer format, and takes the application
 * version as the target. f_dpl_actualizarBD checks for a superadministrator, picks the groups and
 * downloads them in parallel, then runs grupo1 and grupo2 in path order; each executed folder
 * advances the stored version. Failures travel as ApplicationException messages of the form
 * "Result|text", which the public method turns back into a ResultadoActualizacionBD value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using renrevan.Actualizacion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.IO;
using capadatos;
using System.Collections;

namespace renrevan.Actualizacion
{
    public class ActualizacionBD : BaseActualizacion, IActualizacionBD
    {
        const string a_str_versionBDCapaDatosKey = "C";
        /// <summary>
        /// File name, compared in lowercase, whose script holds the version a grupo1 folder
        /// upgrades to and writes that version itself.
        /// </summary>
        const string a_str_archivoCambioVersion = "cambioversion.sql";


        private string a_str_urlApiIdae { get; set; }
        private string a_str_rutaFisicaScriptsBD { get; set; }

        private IArchivo a_archivo { get; }

        /// <summary>
        /// Target version, taken from the application version at construction.
        /// </summary>
        private Version a_vsn_versionActualizar { get; }
        /// <summary>
        /// Snapshot of the database version at construction, used to choose groups and to bound the
        /// folder filters.
        /// </summary>
        private VersionActualBD a_obj_versionActualBDInicial { get; }
        /// <summary>
        /// Version tracked while scripts run. The constructor assigns the same object as the
        /// initial field, so changes made through this field are also seen through
        /// a_obj_versionActualBDInicial.
        /// </summary>
        private VersionActualBD a_obj_versionActualBD { get; set; }
        /// <summary>
        /// Current version as text, with the C prefix when present; refreshed after each executed
        /// folder.
        /// </summary>
        public string m_str_versionBDActual { get; set; }

        public ActualizacionBD(int idUsuarioActual, string uid, string eid, string urlApiIDAE, string rutaFisicaScriptsBD) : base(idUsuarioActual, eid, uid)
        {
            a_str_urlApiIdae = urlApiIDAE;
            a_str_rutaFisicaScriptsBD = rutaFisicaScriptsBD;
            a_vsn_versionActualizar = new Version(capadatos.samm_datos.Aplication.f_str_version());
            a_archivo = FabricaArchivo.f_obj_obtenerArchivo(idUsuarioActual, eid, uid);
            // Reads the database during construction, so the general parameter must already hold a
            // parsable version.
            a_obj_versionActualBDInicial = f_obj_obtenerVersionActualBD();
            a_obj_versionActualBD = a_obj_versionActualBDInicial;
            m_str_versionBDActual = $"{ (a_obj_versionActualBDInicial.a_bol_esVersionCapadatos ? a_str_versionBDCapaDatosKey : "")}{a_obj_versionActualBDInicial.a_vsn_version}";
        }

        /// <summary>
        /// Returns a result code and message; update failures do not escape, because exceptions in
        /// the try block are caught and decoded. Nothing is downloaded or executed when the user is
        /// not a superadministrator or when no group applies.
        /// </summary>
        public async Task<(ResultadoActualizacionBD, string)> f_dpl_actualizarBD(bool p_bol_ejecutarPersonalizados = false)
        {
            (ResultadoActualizacionBD, string) result = default;
            
            //#1 Obtener usuario actual y validar que sea el superAdmin
            if (!FabricaUsuario.f_obtenerUsuario().f_bol_esSuperadministrador(a_str_idUsuarioActual))
            {
                return (ResultadoActualizacionBD.UsuarioNoPermitido, "Usuario no permitido");
            }

            //#2 Obtener grupos de scripts a actualizar
            List<string> t_strV_gruposScriptActualizar = f_strV_obtenerGruposScriptActualizar();

            //validar si no hay nada por actualizar
            if (!t_strV_gruposScriptActualizar.Any())
            {
                return (ResultadoActualizacionBD.YaActualizada, "BD ya actualizada");
            }
            try
            {


                //#3 Descargar los scripts del API IDAE
                List<(respuesta p_enu_resultado, string p_str_mensaje)> t_tupV_resultadosDescarga = await f_dpl_descargarScriptsActualizar(t_strV_gruposScriptActualizar);
                List<(respuesta p_enu_resultado, string p_str_mensaje)> t_tupV_resultadosError = t_tupV_resultadosDescarga.Where(x => x.p_enu_resultado == respuesta.fallo).ToList();
                // Any failed download stops the update before any script runs, with all failure
                // messages joined by " | ".
                if (t_tupV_resultadosError.Any())
                {
                    f_lanzarException(ResultadoActualizacionBD.FalloDescargaScrips
                        , string.Join(" | ", t_tupV_resultadosError.Select(x => x.p_str_mensaje)));
                }

                //#4 Actualizar BD con los scripts rutas descargadas
                if (!await f_bol_actualizarBD(t_tupV_resultadosDescarga.Select(x => x.p_str_mensaje).ToList(), p_bol_ejecutarPersonalizados))
                {
                    f_lanzarException(ResultadoActualizacionBD.Fallos, "Actualización con fallos.");
                }

				result.Item1 = ResultadoActualizacionBD.Exitosa;
                result.Item2 = "Actualización exitosa";
            }
            catch (Exception ex)
            {
                // Decodes messages built by f_lanzarException: "Fallos|Error x" yields Fallos and
                // "Error x". Nested wrappers repeat the prefix, as in "Fallos|Error
                // f_ejecutarScriptsXCarpeta: Fallos|Error ...", and Replace strips every
                // occurrence. A message whose first segment is not an enum name becomes
                // FalloGeneral.
                if (ex.Message.Contains("|") && Enum.TryParse(ex.Message.Split(new char[] { '|' })?.First(), out result.Item1))
                {
                    result.Item2 = ex.Message.Replace($"{result.Item1}|", string.Empty);
                }
                else
                {
                    result.Item1 = ResultadoActualizacionBD.FalloGeneral;
                    result.Item2 = ex.Message;
                }
            }

            return result;
        }

        private VersionActualBD f_obj_obtenerVersionActualBD()
        {
            string t_str_versionLiberada = Aplicacion.f_obj_versionBDXParametroGeneral(a_str_idUsuarioActual, a_str_eid);

            VersionActualBD versionActualBD = new VersionActualBD()
            {
                a_vsn_version = new Version(t_str_versionLiberada.Replace(a_str_versionBDCapaDatosKey, string.Empty)),
                a_bol_esVersionCapadatos = t_str_versionLiberada.StartsWith(a_str_versionBDCapaDatosKey)
            };
            return versionActualBD;
        }
        /// <summary>
        /// Groups run in ascending path order, so grupo1 finishes before grupo2 when both paths
        /// share a parent folder. Any exception is rethrown as Fallos through f_lanzarException.
        /// </summary>
        private async Task<bool> f_bol_actualizarBD(List<string> p_strV_gruposScripts, bool p_bol_ejecutarPersonalizados)
        {
            bool grupo1Ejecutado = false;

            try
            {
                foreach (string pathGrupo in p_strV_gruposScripts.OrderBy(x => x))
                {
                    List<string> t_strV_carpetasActualizar;
                    // The group is identified by the last backslash-separated segment of its path;
                    // any other name runs nothing.
                    switch (pathGrupo.Split(new char[] { '\\' }).Last())
                    {
                        case "grupo1":
                            // grupo1 is requested only when the initial version has no C prefix.
                            // So with groups from f_strV_obtenerGruposScriptActualizar, the fixed
                            // version is the target here.
                            Version versionEjecutar = a_obj_versionActualBDInicial.a_bol_esVersionCapadatos ? a_vsn_versionActualizar : new Version("5.5.23.8");
                            t_strV_carpetasActualizar = Directory.GetDirectories(pathGrupo).OrderBy(x => x).ToList();
                            t_strV_carpetasActualizar = await f_strV_filtrarCarpetasActualizarGrupo1(t_strV_carpetasActualizar, versionEjecutar);
                            // Cleared before the grupo1 folders run, so f_ejecutarScriptsXCarpeta
                            // holds back cambioversion.sql and runs it last to set the version.
                            a_obj_versionActualBD.a_bol_esVersionCapadatos = false;
                            grupo1Ejecutado = true;
                            break;
                        case "grupo2":
                            //Filtrar carpetas del grupo de scripts a ejecutar
                            t_strV_carpetasActualizar = Directory.GetDirectories(pathGrupo).OrderBy(path => f_vsn_ordenarCarpetaPathXVersion(path)).ToList();
                            // grupo1Ejecutado tells the filter that grupo1 already raised the
                            // version, so the initial version is not used as the lower bound.
                            t_strV_carpetasActualizar = await f_strV_filtrarCarpetasActualizarGrupo2(t_strV_carpetasActualizar, $"{pathGrupo}\\", grupo1Ejecutado);
                            // Set before the grupo2 folders run, so every file in them executes
                            // and versionbd is then written as C plus the folder name.
                            a_obj_versionActualBD.a_bol_esVersionCapadatos = true;
                            break;
                        default:
                            t_strV_carpetasActualizar = new List<string>();
                            break;
                    }

                    //Ejecutar scripts por cada carpeta ya filtradas
                    foreach (string carpeta in t_strV_carpetasActualizar)
                    {
                        f_ejecutarScriptsXCarpeta(carpeta, p_bol_ejecutarPersonalizados);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                f_lanzarException(ResultadoActualizacionBD.Fallos, "Error f_bol_actualizarBD: " + ex.Message, ex);
                return false;
            }

        }

        /// <summary>
        /// Splits the folders into batches of 50 and finds the from folder, whose cambioversion.sql
        /// names the current version, and the to folder, which names the target. It returns the
        /// folders after from, up to and including to. Example: folders a, b, c, d with from b and
        /// to d give start 2 and count 2, so c and d.
        /// </summary>
        private async System.Threading.Tasks.Task<List<string>> f_strV_filtrarCarpetasActualizarGrupo1(List<string> p_strV_carpetas, Version p_vsn_versionActualizar)
        {
            string t_str_pathArchivoDesde = null;
            string t_str_pathArchivoHasta = null;
            int v_int_contador = 0;
            int v_int_cantidad = 50;
            List<Task<(string, string)>> t_tskV_obtenerCarpetas = new List<Task<(string, string)>>();

            try
            {

                //#1 Obtener carpeta desde hasta
                double v_int_cantidad_hilos = (double)p_strV_carpetas.Count() / v_int_cantidad;
                // The batch count rounds up: 120 folders give 2.4, so 3 batches; an empty list
                // gives 0 batches.
                v_int_cantidad_hilos = Math.Ceiling(v_int_cantidad_hilos);
                if (v_int_cantidad > p_strV_carpetas.Count())
                {
                    v_int_cantidad = p_strV_carpetas.Count();
                }
                for (int i = 0; i < v_int_cantidad_hilos; i++)
                {
                    // Trace for 120 folders: ranges (0,50) and (50,50), then the size drops to 20
                    // for (100,20), covering every folder once. With fewer than 50 folders, one
                    // batch takes them all. f_str_obtenerCarpetasLimiteGrupo1 contains no await,
                    // so each call finishes before its task is added.
                    t_tskV_obtenerCarpetas.Add(f_str_obtenerCarpetasLimiteGrupo1(p_strV_carpetas.GetRange(v_int_contador, v_int_cantidad), p_vsn_versionActualizar));
                    v_int_contador += v_int_cantidad;
                    if ((v_int_contador + v_int_cantidad) > p_strV_carpetas.Count())
                    {
                        v_int_cantidad = p_strV_carpetas.Count() - v_int_contador;
                    }
                }


                await Task.WhenAll(t_tskV_obtenerCarpetas);

                // Batch results keep their order, so the first batch that reports a from or to
                // folder decides it. When none reports one, FirstOrDefault returns a default tuple
                // and the path stays null.
                var carpetaBd = t_tskV_obtenerCarpetas.Where(x => x.Result.Item1 != null || x.Result.Item2 != null).Select(x => x.Result).ToList();
                t_str_pathArchivoDesde = carpetaBd.Where(x => x.Item1 != null).FirstOrDefault().Item1;
                t_str_pathArchivoHasta = carpetaBd.Where(x => x.Item2 != null).FirstOrDefault().Item2;

                // A null or unmatched from path gives IndexOf -1, so the index becomes 0 and the
                // error below is thrown. The +1 skips the from folder, whose version is already
                // applied.
                int v_int_indexDesde = p_strV_carpetas.IndexOf(t_str_pathArchivoDesde) + 1;

                if (v_int_indexDesde == 0)
                {
                    throw new ApplicationException("Carpeta desde no encontrada");
                }
                int v_int_indexHasta = p_strV_carpetas.IndexOf(t_str_pathArchivoHasta);
                return p_strV_carpetas.GetRange(v_int_indexDesde, (v_int_indexHasta - v_int_indexDesde) + 1);
            }
            catch (Exception ex)
            {
                f_lanzarException(ResultadoActualizacionBD.Fallos, "Error f_strV_filtrarCarpetasActualizarGrupo1: " + ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// Reads each folder's cambioversion.sql, lowercased with spaces removed, and records
        /// folders whose version equals the initial database version or the target. Within one
        /// batch a later match overwrites an earlier one, and folders without the file are skipped.
        /// </summary>
        private async Task<(string, string)> f_str_obtenerCarpetasLimiteGrupo1(List<string> p_strV_carpetas, Version p_vsn_versionActualizar)
        {
            string t_str_pathArchivoDesde = null;
            string t_str_pathArchivoHasta = null;
            try
            {

                //Recorrer las carpetas
                foreach (string t_str_carpeta in p_strV_carpetas)
                {
                    //#2 Obtener archivo de los archivos cambioversion que actualiza
                    string t_str_pathArchivoVersion = Directory.GetFiles(t_str_carpeta).Where(x => x.Split(new char[] { '\\' }).Last().ToLower() == a_str_archivoCambioVersion).FirstOrDefault();
                    if (!string.IsNullOrEmpty(t_str_pathArchivoVersion))
                    {
                        string t_str_error;
                        string t_str_contenidoScript = a_archivo.f_str_leerArchivoTxt(t_str_pathArchivoVersion, out t_str_error, false)?.Replace(" ", string.Empty)?.ToLower();
                        // A read error reported through the out parameter stops the scan of this
                        // batch.
                        if (!string.IsNullOrEmpty(t_str_error))
                        {
                            throw new ApplicationException(t_str_error);
                        }
                        Version t_vsn_versionScript = f_vsn_obtenerVersionScript(t_str_contenidoScript);
                        if (t_vsn_versionScript.CompareTo(a_obj_versionActualBDInicial.a_vsn_version) == 0)
                        {
                            t_str_pathArchivoDesde = t_str_carpeta;
                        }
                        if (t_vsn_versionScript.CompareTo(p_vsn_versionActualizar) == 0)
                        {
                            t_str_pathArchivoHasta = t_str_carpeta;
                        }
                    }
                }
                return (t_str_pathArchivoDesde, t_str_pathArchivoHasta);
            }
            catch (Exception ex)
            {
                f_lanzarException(ResultadoActualizacionBD.Fallos, "Error f_str_obtenerCarpetasLimiteGrupo1: " + ex.Message, ex);
                return (null, null);
            }
        }
        private async Task<List<string>> f_strV_filtrarCarpetasActualizarGrupo2(List<string> p_strV_carpetas, string p_str_rutaGrupoScripts, bool grupo1Ejecutado)
        {
            p_strV_carpetas = p_strV_carpetas.Where(t_str_pathCarpeta =>
            {
                //Validar si la carpeta está entre las versiones disponibles a actualizar
                Version t_vsn_versionCarpeta = new Version(t_str_pathCarpeta.Replace(p_str_rutaGrupoScripts, ""));
                if (grupo1Ejecutado)
                {
                    return t_vsn_versionCarpeta.CompareTo(a_vsn_versionActualizar) <= 0;
                }
                else 
                {
                    return (t_vsn_versionCarpeta.CompareTo(a_obj_versionActualBDInicial.a_vsn_version) > 0) && (t_vsn_versionCarpeta.CompareTo(a_vsn_versionActualizar) <= 0);
                }
            })?.ToList();
            return p_strV_carpetas;
        }
        /// <summary>
        /// Takes the first four-part number in the folder name as the sort key; names without one
        /// sort first as 0.0.0.0.
        /// </summary>
        private static Version f_vsn_ordenarCarpetaPathXVersion(string path)
        {
            var match = Regex.Match(Path.GetFileName(path), @"[\d]+\.[\d]+\.[\d]+\.[\d]+");
            if (!match.Success || !Version.TryParse(match.Value, out Version version))
                return new Version(0, 0, 0, 0);

            return version;
        }
        /// <summary>
        /// Runs the folder's scripts, then the optional personalizados scripts, then records the
        /// new version. An exception in any script stops the folder before its version is recorded.
        /// Files run in the order Directory.GetFiles returns them, with no sorting.
        /// </summary>
        private void f_ejecutarScriptsXCarpeta(string p_str_rutaCarpeta, bool p_bol_ejecutarPersonalizados)
        {
            try
            {
                IEnumerable<string> t_strV_rutasArchivosScript = Directory.GetFiles(p_str_rutaCarpeta);
                if (!a_obj_versionActualBD.a_bol_esVersionCapadatos)
                {
                    // For non-C runs, cambioversion.sql is left out here and executed by
                    // f_actualizarVersionBDParametroGeneral after the other scripts.
                    t_strV_rutasArchivosScript = t_strV_rutasArchivosScript.Where(x => x.Split(new char[] { '\\' }).Last().ToLower() != a_str_archivoCambioVersion);
                }
                foreach (string pathScript in t_strV_rutasArchivosScript)
                {
                    f_leerEjecutarScript(pathScript);
                }

                //Si se solicita, ejecutar la carpeta de "personalizados".
                string pathPersonalizados = Path.Combine(p_str_rutaCarpeta, "personalizados");
                if (p_bol_ejecutarPersonalizados && Directory.Exists(pathPersonalizados))
                {
                    t_strV_rutasArchivosScript = Directory.GetFiles(pathPersonalizados);
                    foreach (string pathScript in t_strV_rutasArchivosScript)
                    {
                        f_leerEjecutarScript(pathScript);
                    }
                }

                f_actualizarVersionBDParametroGeneral(p_str_rutaCarpeta);
            }
            catch (Exception ex)
            {
                f_lanzarException(ResultadoActualizacionBD.Fallos, "Error f_ejecutarScriptsXCarpeta: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// The read and execution error texts are concatenated; any non-empty result throws, with
        /// the script path appended after a bar.
        /// </summary>
        private void f_leerEjecutarScript(string p_str_rutaArchivo)
        {
            string t_str_mensajeError;
            string t_str_scriptSQL = a_archivo.f_str_leerArchivoTxt(p_str_rutaArchivo, out t_str_mensajeError, true);
            t_str_mensajeError += capadatos.samm_datos.Idae.f_str_ejecutarComandoSQLConGO(t_str_scriptSQL);
            if (!string.IsNullOrEmpty(t_str_mensajeError))
            {
                throw new ApplicationException(t_str_mensajeError + $"|ruta: {p_str_rutaArchivo}");
            }
        }
        private void f_actualizarVersionBDParametroGeneral(string p_str_rutaCarpeta)
        {
            string t_str_versionBD;

            //Actualizar el parámetro general de la versión de la BD
            if (a_obj_versionActualBD.a_bol_esVersionCapadatos)
            {
                t_str_versionBD = $"{a_str_versionBDCapaDatosKey}{p_str_rutaCarpeta.Split(new char[] { '\\' }).Last()}";
                capadatos.samm_datos.gen_config.f_str_actualizarValorConfig("versionbd", t_str_versionBD, a_str_idUsuarioActual, a_str_eid);
            }
            else
            {
                //Leer el cambioversion.sql si no es capaDatos
                f_leerEjecutarScript($@"{p_str_rutaCarpeta}\{a_str_archivoCambioVersion}");
                t_str_versionBD = Aplicacion.f_obj_versionBDXParametroGeneral(a_str_idUsuarioActual, a_str_eid);
            }

            a_obj_versionActualBD.a_vsn_version = new Version(t_str_versionBD.Replace(a_str_versionBDCapaDatosKey, string.Empty));
            m_str_versionBDActual = t_str_versionBD;
        }

        /// <summary>
        /// Non-C databases get both groups, and C databases get grupo2 only while they are below
        /// the target. An empty list means the database is already up to date.
        /// </summary>
        private List<string> f_strV_obtenerGruposScriptActualizar()
        {
            List<string> grupos = new List<string>();
            ////Si la BD está en v5
            if (!a_obj_versionActualBDInicial.a_bol_esVersionCapadatos)
            {
                grupos.Add("grupo1");
                grupos.Add("grupo2");
            }
            //Si la BD está en vx
            else if (a_obj_versionActualBDInicial.a_vsn_version.CompareTo(a_vsn_versionActualizar) < 0)
            {
                grupos.Add("grupo2");
            }
            return grupos;
        }

        /// <summary>
        /// Requests all groups concurrently at the API URL plus /api/lic/obtenerScriptsBD/ and the
        /// group name, sending uid in a licencia header. Results come back in the same order as the
        /// groups.
        /// </summary>
        private async Task<List<(respuesta, string)>> f_dpl_descargarScriptsActualizar(List<string> p_strV_gruposScripts)
        {
            List<Task<(respuesta, string)>> t_tsk_descargarScripts = new List<Task<(respuesta, string)>>();
            string t_str_endpoint = a_str_urlApiIdae + "/api/lic/obtenerScriptsBD/{0}";
            IDictionary<string, string> t_hdcV_headersRequest = new Dictionary<string, string>() { { "licencia", a_str_uid } };
            foreach (string t_strV_grupoScript in p_strV_gruposScripts)
            {
                t_tsk_descargarScripts.Add(f_dpl_descargarScript(string.Format(t_str_endpoint, t_strV_grupoScript), t_hdcV_headersRequest));
            }
            await Task.WhenAll(t_tsk_descargarScripts);
            return t_tsk_descargarScripts.Select(x => x.Result).ToList();
        }
        /// <summary>
        /// Never throws: success gives (ok, extraction result) and any failure gives (fallo,
        /// message).
        /// </summary>
        private async Task<(respuesta, string)> f_dpl_descargarScript(string p_str_endpoint, IDictionary<string, string> p_dic_headersRequest)
        {
            (respuesta, string) result = default;
            try
            {
                WebServiceRest wesr_datos = new WebServiceRest();
                wesr_datos.f_consumirServicio("GET", p_str_endpoint, string.Empty, p_dic_headersRequest);
                // Success needs both a successful call and a Content-Type of exactly
                // application/zip; anything else is handled as an error.
                if (wesr_datos.m_bol_consumoExitoso && wesr_datos.m_hwr_response.GetResponseHeader("Content-Type") == "application/zip")
                {
                    string t_str_nombreArchivoDescargar = wesr_datos.f_str_obtenerNombreArchivo();

                    string t_str_mensaje = a_archivo.f_str_generarYExtraerZIP(wesr_datos.m_bte_contenidoRespuesta, t_str_nombreArchivoDescargar, a_str_rutaFisicaScriptsBD, true);

                    result = (respuesta.ok, t_str_mensaje);
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(wesr_datos.m_str_bodyResponse))
                    {
                        // The error text is the JSON descripcion field, or the whole body when
                        // that field is missing. A body that is not a JSON object makes Parse
                        // throw, and that exception's message becomes the failure text.
                        throw new ApplicationException(JObject.Parse(wesr_datos.m_str_bodyResponse)["descripcion"]?.ToString()
                    ?? wesr_datos.m_str_bodyResponse);
                    }
                    else
                    {
                        throw new ApplicationException(wesr_datos.m_str_mensaje);
                    }
                }

            }
            catch (Exception ex)
            {
                result = (respuesta.fallo, ex.Message);
            }
            return result;
        }

        private static Version f_vsn_obtenerVersionScript(string t_str_script)
        {
            string t_str_keyVersion = $"valor='";
            int t_int_indexIni = t_str_script.IndexOf(t_str_keyVersion) + t_str_keyVersion.Length;
            int t_int_indexFin = t_str_script.Substring(t_int_indexIni).IndexOf("'");

            if (Regex.IsMatch(t_str_script.Substring(t_int_indexIni, t_int_indexFin), "^\\d+(\\.\\d+){0,3}$"))
            {
                return new Version(t_str_script.Substring(t_int_indexIni, t_int_indexFin));
            }
            else
            {
                throw new ApplicationException($"{t_str_script.Substring(t_int_indexIni, t_int_indexFin)} no es una versión válida");
            }

        }

        /// <summary>
        /// Always throws, encoding the result code and message as "Code|message" for
        /// f_dpl_actualizarBD to decode. It attaches the InnerException of e, not e itself.
        /// </summary>
        private static void f_lanzarException(ResultadoActualizacionBD p_enu_resultadoActualizacionBD, string p_str_mensaje, Exception e = null)
        {
            throw new ApplicationException($"{p_enu_resultadoActualizacionBD}|{p_str_mensaje}", e?.InnerException);
        }

        /// <summary>
        /// Parsed database version plus whether the stored text began with the C prefix.
        /// </summary>
        public class VersionActualBD
        {
            public bool a_bol_esVersionCapadatos { get; set; }
            public Version a_vsn_version { get; set; }
        }
    }
}
