/*
 * Manages certificate value records (equ_certificadoValor) for one entity (m_str_eid) and user,
 * each with at most one attached file handled through IArchivo. Reads load a record by id and hide
 * inactive ones. Lists come from a single table query and are mapped either to entity objects or
 * to JSON that includes the attached file name. Writes validate incoming JSON into an entity
 * through Miscelanea before inserting or updating. Adding with a file soft-deletes the new record
 * if the upload fails, and deleting deactivates the record before removing its file. A filtered
 * search normalizes filter groups into a DataTable, and a zip export packs each matching row's
 * file plus a report of skipped ones.
 */
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan.Modelos.Utilitario;
using samm_logica;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;

namespace renrevan {
    internal class CertificadoValor : ICertificadoValor {
        private string m_str_eid { get; set; }
        /// <summary>
        /// Set only by the four-argument constructor and otherwise left null; it is the value
        /// passed to f_strInsertar when a record is added.
        /// </summary>
        private string m_str_uid { get; set; }
        private int m_int_idUsuario { get; set; }

        protected ConsultaBD m_consultaBD { get; }
        private Miscelanea m_miscelanea { get; }
        private IArchivo m_archivo { get; }
        /// <summary>
        /// Site root kept to build the storage folder for certificate files; the same value is also
        /// assigned to m_archivo.PathSammweb.
        /// </summary>
        private string m_str_ruta { get; }

        /// <summary>
        /// Has no uid, so m_str_uid stays null and the literal "01" goes to the file factory where
        /// the other constructor passes the uid.
        /// </summary>
        public CertificadoValor(int p_int_idUsuario, string p_str_eid, string p_str_ubicacionSitioPrincipal) {
            m_str_eid = p_str_eid;
            m_int_idUsuario = p_int_idUsuario;
            m_consultaBD = new ConsultaBD();
            m_miscelanea = new Miscelanea();
            m_archivo = FabricaArchivo.f_obj_obtenerArchivo(m_int_idUsuario, m_str_eid, "01");
            m_archivo.PathSammweb = p_str_ubicacionSitioPrincipal;
            m_str_ruta = p_str_ubicacionSitioPrincipal;
        }
        public CertificadoValor(int p_int_idUsuario, string p_str_eid, string p_str_uid, string p_str_ubicacionSitioPrincipal) {
            m_str_eid = p_str_eid;
            m_str_uid = p_str_uid;
            m_int_idUsuario = p_int_idUsuario;
            m_consultaBD = new ConsultaBD();
            m_miscelanea = new Miscelanea();
            m_archivo = FabricaArchivo.f_obj_obtenerArchivo(m_int_idUsuario, m_str_eid, m_str_uid);
            m_archivo.PathSammweb = p_str_ubicacionSitioPrincipal;
            m_str_ruta = p_str_ubicacionSitioPrincipal;
        }

        /// <summary>
        /// Returns null both when the loaded a_int_id is 0 and when the record is inactive, so
        /// callers cannot tell a missing record from a soft-deleted one. For example, an existing
        /// id whose active flag is false yields null.
        /// </summary>
        public equ_certificadoValor f_obj_consultarCertificadoValor(int id) {
            equ_certificadoValor l_equ_certificadoValor = new equ_certificadoValor(id, m_int_idUsuario);

            if (l_equ_certificadoValor.a_int_id == 0 || !l_equ_certificadoValor.a_bol_active) {
                return null;
            }

            return l_equ_certificadoValor;
        }
        /// <summary>
        /// Null comes back when the record is missing or inactive, and also when no file row is
        /// linked to it.
        /// </summary>
        public ArchivoModel f_obj_consultarCertificadoValorArchivo(int id) {
            equ_certificadoValor l_equ_certificadoValor = f_obj_consultarCertificadoValor(id);

            if (l_equ_certificadoValor == null) {
                return null;
            }

            return f_obj_obtenerArchivoCertificado(l_equ_certificadoValor);
        }
        /// <summary>
        /// Column names come from Miscelanea.f_str_eliminarPrefijo applied to the property names. A
        /// null configuration id becomes 0 and a null date becomes 1900-01-01. Field&lt;int&gt; on
        /// the id throws if that column holds DBNull.
        /// </summary>
        public List<equ_certificadoValor> f_obj_consultarCertificadoValores() {
            return f_dtt_consultarCertificadoValores()
                .AsEnumerable()
                .Select(x => new equ_certificadoValor(m_int_idUsuario) {
                    a_int_id = x.Field<int>(Miscelanea.f_str_eliminarPrefijo("a_int_id")),
                    a_int_id_certificadoConfiguracion = x.Field<int?>(Miscelanea.f_str_eliminarPrefijo("a_int_id_certificadoConfiguracion")) ?? 0,
                    a_dat_fecha_fh = x.Field<DateTime?>(Miscelanea.f_str_eliminarPrefijo("a_dat_fecha_fh")) ?? new DateTime(1900, 1, 1),
                    a_str_certificadoValor = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_certificadoValor")),
                    a_str_certificadoValor_codigo = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_certificadoValor_codigo")),
                }).ToList();
        }
        /// <summary>
        /// Unlike the object list, null configuration ids and dates stay JSON null instead of
        /// getting defaults. Each row runs its own file-name query through
        /// f_str_nombreArchivoCertificado, which returns null when the row has no file.
        /// </summary>
        public JArray f_jar_consultarCertificadoValores() {
            return JArray.FromObject(f_dtt_consultarCertificadoValores().AsEnumerable().Select(x => {
                int idCertificado = x.Field<int>(Miscelanea.f_str_eliminarPrefijo("a_int_id"));
                JObject jobj = new JObject {
                    ["id"] = idCertificado,
                    ["certificadoValor"] = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_certificadoValor")),
                    ["certificadoValor_codigo"] = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_certificadoValor_codigo")),
                    ["id_certificadoConfiguracion"] = x.Field<int?>(Miscelanea.f_str_eliminarPrefijo("a_int_id_certificadoConfiguracion")) ?? null,
                    ["fecha_fh"] = x.Field<DateTime?>(Miscelanea.f_str_eliminarPrefijo("a_dat_fecha_fh")) ?? null,
                    ["certificado_archivo"] = f_str_nombreArchivoCertificado(idCertificado),
                };
                return jobj;
            }));
        }
        /// <summary>
        /// Filter, field list and order are passed through unchanged. The empty defaults request
        /// the whole table for the entity.
        /// </summary>
        public DataTable f_dtt_consultarCertificadoValores(string p_str_filtro = "", string p_str_campos = "", string p_str_orden = "") {
            return m_consultaBD.f_dtt_datosXtabla("equ_certificadoValor", p_str_filtro, p_str_campos, m_str_eid, p_str_orden);
        }
        /// <summary>
        /// Non-positive page or page size fall back to 1 and 20. For example, page 0 with size -5
        /// becomes page 1 of size 20. The filter groups are first reduced to the DataTable built by
        /// f_dtt_normalizarTablasConsulta.
        /// </summary>
        public DataTable f_dtt_consultarCertificadoValoresConsulta(List<CertificadoValorConsultaTabla> p_lst_tablas, DateTime? p_dat_fechaEmisionDesde, DateTime? p_dat_fechaEmisionHasta, string p_str_certificado, string p_str_estadoCertificado, int p_int_pagina, int p_int_tamanoPagina, bool p_bol_paginar) {
            int l_int_pagina = p_int_pagina <= 0 ? 1 : p_int_pagina;
            int l_int_tamanoPagina = p_int_tamanoPagina <= 0 ? 20 : p_int_tamanoPagina;

            return equ_certificadoValor.f_dtt_consultaCertificadoValores(
                f_dtt_normalizarTablasConsulta(p_lst_tablas),
                p_dat_fechaEmisionDesde,
                p_dat_fechaEmisionHasta,
                p_str_certificado,
                p_str_estadoCertificado,
                l_int_pagina,
                l_int_tamanoPagina,
                p_bol_paginar,
                m_str_eid
            );
        }
        /// <summary>
        /// Requests the unpaged result by passing false, with page values 1 and 20 sent alongside.
        /// It expects columns such as id_archivo, id_certificadoValor, certificado and archivoLink,
        /// but reads them through helpers that tolerate missing columns.
        /// </summary>
        public ArchivoModel f_obj_generarZipCertificadoValoresConsulta(List<CertificadoValorConsultaTabla> p_lst_tablas, DateTime? p_dat_fechaEmisionDesde, DateTime? p_dat_fechaEmisionHasta, string p_str_certificado, string p_str_estadoCertificado) {
            DataTable l_dtt_resultados = f_dtt_consultarCertificadoValoresConsulta(
                p_lst_tablas,
                p_dat_fechaEmisionDesde,
                p_dat_fechaEmisionHasta,
                p_str_certificado,
                p_str_estadoCertificado,
                1,
                20,
                false
            );
            List<string> l_lst_errores = new List<string>();
            // Names are compared case-insensitively, so "A.pdf" and "a.pdf" are treated as a clash
            // and the second is renamed.
            HashSet<string> l_hst_nombresUsados = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Counts only entries actually written; it decides at the end whether the export
            // fails.
            int l_int_archivosIncluidos = 0;

            using (MemoryStream l_obj_memoria = new MemoryStream()) {
                // leaveOpen is true so the memory stream survives disposing the archive. The zip
                // central directory is written on that dispose, which is why ToArray is called
                // only after this using block closes.
                using (var l_obj_zip = new System.IO.Compression.ZipArchive(l_obj_memoria, System.IO.Compression.ZipArchiveMode.Create, true)) {
                    foreach (DataRow l_dtr_item in l_dtt_resultados.Rows) {
                        // A missing or null id_archivo becomes 0 and the row is logged as having
                        // no associated file.
                        int l_int_idArchivo = f_int_valorNullable(l_dtr_item, "id_archivo") ?? 0;
                        int l_int_idCertificadoValor = f_int_valor(l_dtr_item, "id_certificadoValor");
                        string l_str_certificado = f_str_valor(l_dtr_item, "certificado");
                        string l_str_link = f_str_valor(l_dtr_item, "archivoLink");

                        if (l_int_idArchivo <= 0) {
                            l_lst_errores.Add(f_str_lineaArchivoOmitido(l_int_idCertificadoValor, l_int_idArchivo, l_str_certificado, l_str_link, "No existe archivo asociado."));
                            continue;
                        }

                        // Each row has its own try, so one unreadable file is recorded in the
                        // report and the loop moves on to the next row.
                        try {
                            ArchivoModel l_obj_archivo = m_archivo.f_obj_obtenerArchivo(l_int_idArchivo);

                            // A null model, null content or zero-length content counts as a
                            // skipped file, not an empty entry.
                            if (l_obj_archivo?.Contenido == null || l_obj_archivo.Contenido.Length == 0) {
                                l_lst_errores.Add(f_str_lineaArchivoOmitido(l_int_idCertificadoValor, l_int_idArchivo, l_str_certificado, l_str_link, "Archivo no encontrado o sin contenido."));
                                continue;
                            }

                            string l_str_entrada = f_str_nombreEntradaZip(l_obj_archivo.Nombre, l_int_idCertificadoValor, l_hst_nombresUsados);
                            System.IO.Compression.ZipArchiveEntry l_obj_entrada = l_obj_zip.CreateEntry(l_str_entrada, System.IO.Compression.CompressionLevel.Optimal);

                            using (Stream l_str_entradaZip = l_obj_entrada.Open()) {
                                l_str_entradaZip.Write(l_obj_archivo.Contenido, 0, l_obj_archivo.Contenido.Length);
                            }

                            l_int_archivosIncluidos++;
                        } catch (Exception p_obj_exception) {
                            l_lst_errores.Add(f_str_lineaArchivoOmitido(l_int_idCertificadoValor, l_int_idArchivo, l_str_certificado, l_str_link, p_obj_exception.Message));
                        }
                    }

                    // The report entry is added inside the archive before it closes, and only when
                    // at least one row was skipped.
                    if (l_lst_errores.Count > 0) {
                        byte[] l_byt_reporte = System.Text.Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, l_lst_errores));
                        System.IO.Compression.ZipArchiveEntry l_obj_reporte = l_obj_zip.CreateEntry("archivos_no_incluidos.txt", System.IO.Compression.CompressionLevel.Optimal);

                        using (Stream l_str_reporte = l_obj_reporte.Open()) {
                            l_str_reporte.Write(l_byt_reporte, 0, l_byt_reporte.Length);
                        }
                    }
                }

                // Throws even when a report of skipped files exists, so a caller never receives a
                // zip that holds only the report.
                if (l_int_archivosIncluidos == 0) {
                    throw new ApplicationException("No se encontraron archivos de certificado legibles para los filtros enviados.");
                }

                // Uses local time to the second, e.g. certificados_20240131154502.zip for 15:45:02
                // on that day.
                string l_str_nombreZip = string.Format("certificados_{0:yyyyMMddHHmmss}.zip", DateTime.Now);
                return new ArchivoModel {
                    Nombre = l_str_nombreZip,
                    Contenido = l_obj_memoria.ToArray()
                };
            }
        }

        /// <summary>
        /// Requires an id and confirms it exists (0 from f_int_buscarValor means not found) before
        /// loading the stored record. The JSON is then applied over that record through the ref
        /// object, and persistence runs only when validation returns an empty string. Failures come
        /// back as strings prefixed "schema|" or "error|". The out entity is a blank instance on
        /// early failure.
        /// </summary>
        public string f_str_actualizarCertificadoValor(JObject p_job_certificadoValor, out equ_certificadoValor p_obj_certificadoValor) {
            if (string.IsNullOrWhiteSpace(p_job_certificadoValor["id"]?.ToString())) {
                p_obj_certificadoValor = new equ_certificadoValor(m_int_idUsuario);
                return "schema|Es necesario el campo id";
            }
            int l_int_idCertificadoValor = m_consultaBD.f_int_buscarValor("id", p_job_certificadoValor["id"].ToString(), "equ_certificadoValor");
            if (l_int_idCertificadoValor == 0) {
                p_obj_certificadoValor = new equ_certificadoValor(m_int_idUsuario);
                return $"error|No existe ningun valor de certificado con el id: {p_job_certificadoValor["id"]}";
            }
            object l_obj_certificadoValor = new equ_certificadoValor(l_int_idCertificadoValor, m_int_idUsuario);
            string l_str_jsonObjetoValidacion = m_miscelanea.f_str_validarJSONObjeto(p_job_certificadoValor, "equ_certificadoValor", ref l_obj_certificadoValor);
            p_obj_certificadoValor = (equ_certificadoValor)l_obj_certificadoValor;
            if (string.IsNullOrEmpty(l_str_jsonObjetoValidacion)) {
                l_str_jsonObjetoValidacion = f_str_actualizarCertificadoValor(p_obj_certificadoValor);
            }
            return l_str_jsonObjetoValidacion;
        }
        /// <summary>
        /// Same validation flow as the update, but it starts from a blank entity, so only the JSON
        /// fields populate it before the insert.
        /// </summary>
        public string f_str_agregarCertificadoValor(JObject p_job_certificadoValor, out equ_certificadoValor p_obj_certificadoValor) {
            string l_str_resultado;
            object l_obj_certificadoValor = new equ_certificadoValor(m_int_idUsuario);
            l_str_resultado = m_miscelanea.f_str_validarJSONObjeto(p_job_certificadoValor, "equ_certificadoValor", ref l_obj_certificadoValor);
            p_obj_certificadoValor = (equ_certificadoValor)l_obj_certificadoValor;
            if (string.IsNullOrEmpty(l_str_resultado)) {
                l_str_resultado = f_str_agregarCertificadoValor(p_obj_certificadoValor);
            }
            return l_str_resultado;
        }
        /// <summary>
        /// Runs three steps in order: validate and insert, upload the file, then soft-delete the
        /// new record if the upload reports an error. It returns the upload error, not the result
        /// of the deletion, and the record stays deleted.
        /// </summary>
        public string f_str_agregarCertificadoValor(JObject jObject, out equ_certificadoValor t_obj_certificadoValor, ArchivoBaseModel p_obj_archivo) {
            string l_str_error = f_str_agregarCertificadoValor(jObject, out t_obj_certificadoValor);
            if(!string.IsNullOrEmpty(l_str_error)) {
                return l_str_error;
            }
            l_str_error = f_str_cargarArchivoCertificado(p_obj_archivo, t_obj_certificadoValor);
            if(!string.IsNullOrEmpty(l_str_error)) {
                f_str_eliminarCertificadoValor(t_obj_certificadoValor.a_int_id);
            }
            return l_str_error;
        }
        /// <summary>
        /// Replaces or creates the file of an existing active record without changing any of the
        /// record's own fields.
        /// </summary>
        public string f_str_upserCertificadoValor(int p_int_id, ArchivoBaseModel p_obj_archivo) {
            equ_certificadoValor l_certificadoValor = f_obj_consultarCertificadoValor(p_int_id);

            if (l_certificadoValor == null) {
                return $"error|No existe el valor de certificado con id {p_int_id}";
            }

            return f_str_cargarArchivoCertificado(p_obj_archivo, l_certificadoValor);
        }
        /// <summary>
        /// Allows only one active value per configuration. For example, if configuration 5 already
        /// has an active row, a second insert for 5 returns an error and nothing is written.
        /// </summary>
        public string f_str_agregarCertificadoValor(equ_certificadoValor p_obj_certificadoValor) {
            if (m_consultaBD.f_dtt_datosXtabla("equ_certificadoValor", $"active = 1 and id_certificadoConfiguracion = {p_obj_certificadoValor.a_int_id_certificadoConfiguracion}", "id", m_str_eid).Rows.Count > 0) {
                return $"error|Ya existe un valor de certificado activo para la configuracion {p_obj_certificadoValor.a_int_id_certificadoConfiguracion}";
            }
            return p_obj_certificadoValor.f_strInsertar(m_str_uid, m_str_eid);
        }
        public string f_str_actualizarCertificadoValor(equ_certificadoValor p_obj_certificadoValor) {
            return p_obj_certificadoValor.f_strActualizar();
        }
        /// <summary>
        /// This is a soft delete: the record is marked inactive through f_strActivar. Only when
        /// that returns empty is the linked file removed. The file id is 0 when no file row exists,
        /// and that 0 is still passed to f_str_eliminarArchivo.
        /// </summary>
        public string f_str_eliminarCertificadoValor(int id) {
            string l_str_resultado;

            equ_certificadoValor l_equ_certificadoValor = f_obj_consultarCertificadoValor(id);
            if (l_equ_certificadoValor == null) {
                return $"error|No existe el valor de certificado con id {id}";
            }

            l_equ_certificadoValor.a_bol_active = false;
            l_str_resultado = l_equ_certificadoValor.f_strActivar();

            if (string.IsNullOrEmpty(l_str_resultado)) {
                int l_int_idArchivo = f_int_obtenerIdArchivoCertificado(l_equ_certificadoValor);
                l_str_resultado = m_archivo.f_str_eliminarArchivo(l_int_idArchivo);
            }

            return l_str_resultado;
        }

        
        /// <summary>
        /// Looks up the existing file id first (0 when none) so the upsert targets the current
        /// file. The bytes are sent as Base64, stored under archivos\equ_certificadoValor\{id}\
        /// below the site root, and labelled with the value and its code. Any exception, such as
        /// null file bytes in the Base64 conversion, becomes an "error|" string instead of
        /// propagating.
        /// </summary>
        private string f_str_cargarArchivoCertificado(ArchivoBaseModel p_obj_archivo, equ_certificadoValor p_obj_certificadoValor) {
            int l_int_idArchivo = f_int_obtenerIdArchivoCertificado(p_obj_certificadoValor);
            try {
                return m_archivo.f_str_upserArchivo(l_int_idArchivo, p_obj_certificadoValor.a_int_id, "equ_certificadoValor", p_obj_certificadoValor.a_str_certificadoValor, Convert.ToBase64String(p_obj_archivo.Archivo), p_obj_archivo.Nombre, p_obj_certificadoValor.a_str_certificadoValor_codigo, $"{m_str_ruta}\\archivos\\{"equ_certificadoValor"}\\{p_obj_certificadoValor.a_int_id}\\");
            } catch (Exception l_obj_exception) {
                return $"error|f_str_cargarArchivoCertificado: {l_obj_exception.Message}";
            }
        }
        /// <summary>
        /// Takes the id of the first row returned when several file rows point to the same record,
        /// and 0 when none do.
        /// </summary>
        private int f_int_obtenerIdArchivoCertificado(equ_certificadoValor p_obj_certificadoValor) {
            DataTable l_dtt_datosArchivo = gen_archivo.f_dttgen_archivos($"tabla = '{"equ_certificadoValor"}' and idObjeto = {p_obj_certificadoValor.a_int_id}", string.Empty, "id", m_str_eid);
            return l_dtt_datosArchivo.Rows.Count > 0 ? int.Parse(l_dtt_datosArchivo.Rows[0]["id"].ToString()) : 0;
        }
        /// <summary>
        /// Fetches all columns but uses only the id of the first matching row to load the full file
        /// with content.
        /// </summary>
        private ArchivoModel f_obj_obtenerArchivoCertificado(equ_certificadoValor p_obj_certificadoValor) {
            DataTable l_dtt_datosArchivo = gen_archivo.f_dttgen_archivos($"tabla = '{"equ_certificadoValor"}' and idObjeto = {p_obj_certificadoValor.a_int_id}", string.Empty, string.Empty, m_str_eid);
            if (l_dtt_datosArchivo.Rows.Count == 0) {
                return null;
            }
            return m_archivo.f_obj_obtenerArchivo(int.Parse(l_dtt_datosArchivo.Rows[0]["id"].ToString()));
        }
        /// <summary>
        /// Public so the JSON listing can show the stored file name, and null when the record has
        /// no file row.
        /// </summary>
        public string f_str_nombreArchivoCertificado(int p_int_idCertificadoValor) {
            DataTable l_dtt_datosArchivo =
                gen_archivo.f_dttgen_archivos(
                    $"tabla = 'equ_certificadoValor' and idObjeto = {p_int_idCertificadoValor}",
                    string.Empty,
                    "id, archivo",
                    m_str_eid
                );
            return l_dtt_datosArchivo.Rows.Count > 0
                ? l_dtt_datosArchivo.Rows[0]["archivo"].ToString()
                : null;
        }

        /// <summary>
        /// Strips any directory, replaces characters invalid in file names with '_', and falls back
        /// to certificado_{id} when the name is blank. Clashes get suffixes starting at _2, because
        /// the counter starts at 1 and is incremented before first use. For example, three files
        /// named cert.pdf become cert.pdf, cert_2.pdf and cert_3.pdf. The chosen name is recorded
        /// in the shared set so later rows see it.
        /// </summary>
        private static string f_str_nombreEntradaZip(string p_str_nombreArchivo, int p_int_idCertificadoValor, HashSet<string> p_hst_nombresUsados) {
            string l_str_nombre = Path.GetFileName(p_str_nombreArchivo);

            if (string.IsNullOrWhiteSpace(l_str_nombre)) {
                l_str_nombre = $"certificado_{p_int_idCertificadoValor}";
            }

            foreach (char l_chr_invalido in Path.GetInvalidFileNameChars()) {
                l_str_nombre = l_str_nombre.Replace(l_chr_invalido, '_');
            }

            string l_str_base = Path.GetFileNameWithoutExtension(l_str_nombre);
            string l_str_extension = Path.GetExtension(l_str_nombre);
            string l_str_nombreFinal = l_str_nombre;
            int l_int_consecutivo = 1;

            while (p_hst_nombresUsados.Contains(l_str_nombreFinal)) {
                l_int_consecutivo++;
                l_str_nombreFinal = $"{l_str_base}_{l_int_consecutivo}{l_str_extension}";
            }

            p_hst_nombresUsados.Add(l_str_nombreFinal);
            return l_str_nombreFinal;
        }

        /// <summary>
        /// One semicolon-separated line per skipped row. These lines are joined with newlines to
        /// form archivos_no_incluidos.txt.
        /// </summary>
        private static string f_str_lineaArchivoOmitido(int p_int_idCertificadoValor, int p_int_idArchivo, string p_str_certificado, string p_str_link, string p_str_error) {
            return $"id_certificadoValor={p_int_idCertificadoValor}; id_archivo={p_int_idArchivo}; certificado={p_str_certificado}; link={p_str_link}; error={p_str_error}";
        }

        /// <summary>
        /// Returns null when the column is absent or DBNull, so result tables of different shapes
        /// do not throw.
        /// </summary>
        private static string f_str_valor(DataRow p_dtr_item, string p_str_columna) {
            return p_dtr_item.Table.Columns.Contains(p_str_columna) && p_dtr_item[p_str_columna] != DBNull.Value
                ? p_dtr_item[p_str_columna].ToString()
                : null;
        }

        /// <summary>
        /// Absent or DBNull columns read as 0, which the caller cannot tell apart from a stored 0.
        /// </summary>
        private static int f_int_valor(DataRow p_dtr_item, string p_str_columna) {
            return p_dtr_item.Table.Columns.Contains(p_str_columna) && p_dtr_item[p_str_columna] != DBNull.Value
                ? Convert.ToInt32(p_dtr_item[p_str_columna])
                : 0;
        }

        /// <summary>
        /// Keeps absence as null so the caller picks its own default, e.g. 0 for id_archivo.
        /// </summary>
        private static int? f_int_valorNullable(DataRow p_dtr_item, string p_str_columna) {
            return p_dtr_item.Table.Columns.Contains(p_str_columna) && p_dtr_item[p_str_columna] != DBNull.Value
                ? Convert.ToInt32(p_dtr_item[p_str_columna])
                : (int?)null;
        }

        /// <summary>
        /// Builds the filter table with columns idFiltro, origen, idObjeto and foranea. Each
        /// distinct group gets the next idFiltro number, with one row per origin id, one row per
        /// foreign value, or a single row with both null when the group has neither. Blank origins
        /// and repeated signatures are skipped without using up a number, and a null list yields
        /// the empty table with its columns.
        /// </summary>
        private static DataTable f_dtt_normalizarTablasConsulta(List<CertificadoValorConsultaTabla> p_lst_tablas) {
            DataTable dtt_tablas = new DataTable();
            HashSet<string> hst_grupos = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int int_consecutivo = 0;

            dtt_tablas.Columns.Add("idFiltro", typeof(int));
            dtt_tablas.Columns.Add("origen", typeof(string));
            dtt_tablas.Columns.Add("idObjeto", typeof(int));
            dtt_tablas.Columns.Add("foranea", typeof(string));

            if (p_lst_tablas == null) {
                return dtt_tablas;
            }

            foreach (CertificadoValorConsultaTabla tbl_grupo in p_lst_tablas) {
                string l_str_origen = tbl_grupo?.origen;

                if (string.IsNullOrWhiteSpace(l_str_origen)) {
                    continue;
                }

                l_str_origen = l_str_origen.Trim();

                // Drops non-positive ids, then removes duplicates and sorts them so equal groups
                // produce the same signature. For example, [3,0,3,1] becomes [1,3].
                List<int> l_lst_idsOrigen = (tbl_grupo.idsOrigen ?? new List<int>())
                    .Where(p_int_id => p_int_id > 0)
                    .Distinct()
                    .OrderBy(p_int_id => p_int_id)
                    .ToList();

                // Trims, then removes duplicates and sorts without regard to case. For example,
                // ["b","B"," a "] becomes ["a","b"].
                List<string> l_lst_foraneas = (tbl_grupo.foraneas ?? new List<string>())
                    .Where(p_str_foranea => !string.IsNullOrWhiteSpace(p_str_foranea))
                    .Select(p_str_foranea => p_str_foranea.Trim())
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .OrderBy(p_str_foranea => p_str_foranea, StringComparer.OrdinalIgnoreCase)
                    .ToList();

                // With origin "ot" and the lists above, the signature is "ot|1,3|a,b". The set
                // compares signatures case-insensitively, so "OT" with the same lists counts as a
                // repeat.
                string l_str_firmaGrupo = $"{l_str_origen}|{string.Join(",", l_lst_idsOrigen)}|{string.Join(",", l_lst_foraneas)}";

                if (!hst_grupos.Add(l_str_firmaGrupo)) {
                    continue;
                }

                int_consecutivo++;

                foreach (int int_idOrigen in l_lst_idsOrigen) {
                    dtt_tablas.Rows.Add(int_consecutivo, l_str_origen, int_idOrigen, DBNull.Value);
                }

                foreach (string l_str_foranea in l_lst_foraneas) {
                    dtt_tablas.Rows.Add(int_consecutivo, l_str_origen, DBNull.Value, l_str_foranea);
                }

                // Keeps a group that has no ids and no foreign values present as a single row with
                // only its origin.
                if (l_lst_idsOrigen.Count == 0 && l_lst_foraneas.Count == 0) {
                    dtt_tablas.Rows.Add(int_consecutivo, l_str_origen, DBNull.Value, DBNull.Value);
                }
            }

            return dtt_tablas;
        }
    }
}
