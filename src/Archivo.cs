using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using capadatos.samm_datos;
using renrevan.Modelos.Utilitario;

namespace renrevan
{
    /// <summary>
    /// The file store. The files of a record (tabla, idObjeto) live under the site folder
    /// PathSammweb (AppSettings ubicacionSitioPrincipal) in archivos\tabla\idObjeto\, the
    /// record's principal file in its principal\ subfolder, each with a gen_archivo row that keeps
    /// its physical path (ruta). Temporary files go to uploads\temporales\. Also the plain text,
    /// folder and ZIP helpers of the application.
    /// Results: the store's writes (cargar, actualizar, upser, eliminar, moverArchivoTextoEnriquecido)
    /// give "" or "fallo|mensaje"; guardar, editar, mover, generarArchivo of bytes and the renames
    /// give "ok|id or path" or "fallo|mensaje"; the text helpers and generarArchivo of Base64 give
    /// "" or the error text; generarYExtraerZIP gives its folder and throws on failure.
    /// </summary>
    class Archivo : IArchivo
    {
        private int m_int_idUsuario;
        private string m_str_eid;
        private string m_str_uid;

        /// <summary>Physical root of the site; by default AppSettings ubicacionSitioPrincipal.</summary>
        public string PathSammweb { get; set; }
        /// <summary>Address of the site root; links of the files are it plus their path under PathSammweb.</summary>
        public string UriSammweb { get; set; }

        public Archivo() : this(0, "", "") { }

        public Archivo(int p_int_idUsuario, string p_str_eid, string p_str_uid)
        {
            m_int_idUsuario = p_int_idUsuario;
            m_str_eid = p_str_eid;
            m_str_uid = p_str_uid;
            PathSammweb = ConfigurationManager.AppSettings["ubicacionSitioPrincipal"] ?? "";
            UriSammweb = "";
        }

        #region Rutas
        private static string fp_str_unir(string p_str_carpeta, string p_str_nombre)
        {
            return (p_str_carpeta ?? "").TrimEnd('\\', '/') + "\\" + p_str_nombre;
        }

        /// <summary>The folder of the files of a record, or of its principal file.</summary>
        private string fp_str_carpeta(string p_str_tabla, int p_int_idObjeto, bool p_bol_principal)
        {
            return fp_str_unir(fp_str_unir(fp_str_unir(PathSammweb, "archivos"), p_str_tabla), p_int_idObjeto.ToString()) + (p_bol_principal ? "\\principal\\" : "\\");
        }

        private string fp_str_carpetaTemporales()
        {
            return fp_str_unir(fp_str_unir(PathSammweb, "uploads"), "temporales");
        }

        /// <summary>The link of a file under PathSammweb: UriSammweb plus its path there, with slashes.</summary>
        private string fp_str_url(string p_str_ruta)
        {
            string t_str_raiz = (PathSammweb ?? "").TrimEnd('\\', '/');
            if (string.IsNullOrEmpty(p_str_ruta) || !p_str_ruta.StartsWith(t_str_raiz, StringComparison.OrdinalIgnoreCase)) return null;
            return (UriSammweb ?? "").TrimEnd('/') + p_str_ruta.Substring(t_str_raiz.Length).Replace('\\', '/');
        }

        private ArchivoModel fp_obj_modelo(string p_str_nombre, string p_str_descripcion, string p_str_ruta, bool p_bol_contenido)
        {
            return new ArchivoModel
            {
                Nombre = p_str_nombre,
                Descripcion = p_str_descripcion,
                Ubicacion = p_str_ruta,
                Url = fp_str_url(p_str_ruta),
                Contenido = p_bol_contenido && File.Exists(p_str_ruta) ? File.ReadAllBytes(p_str_ruta) : null
            };
        }

        /// <summary>Writes p_bte_archivo as carpeta\nombre, keeping an existing file unless p_bol_crearSiExiste. Returns the path.</summary>
        private string fp_str_escribir(byte[] p_bte_archivo, string p_str_carpeta, string p_str_nombre, bool p_bol_crearSiExiste)
        {
            string t_str_ruta = fp_str_unir(p_str_carpeta, p_str_nombre);
            f_vd_asegurarDirectorio(p_str_carpeta);
            if (p_bol_crearSiExiste || !File.Exists(t_str_ruta)) File.WriteAllBytes(t_str_ruta, p_bte_archivo);
            return t_str_ruta;
        }

        /// <summary>Moves a file to path p_str_destino, replacing what is there. Returns "ok|destino" or "fallo|mensaje".</summary>
        private string fp_str_mover(string p_str_origen, string p_str_destino)
        {
            if (!File.Exists(p_str_origen)) return respuesta.fallo + "|No existe el archivo: " + p_str_origen;
            try
            {
                f_vd_asegurarDirectorio(Path.GetDirectoryName(p_str_destino));
                if (File.Exists(p_str_destino)) File.Delete(p_str_destino);
                File.Move(p_str_origen, p_str_destino);
                return respuesta.ok + "|" + p_str_destino;
            }
            catch (Exception ex)
            {
                return respuesta.fallo + "|" + ex.Message;
            }
        }

        private static string fp_str_leer(string p_str_rutaArchivo, Func<string, string> p_fnc_leer, out string p_str_error)
        {
            p_str_error = "";
            if (!File.Exists(p_str_rutaArchivo))
            {
                p_str_error = "No existe el archivo: " + p_str_rutaArchivo;
                return null;
            }
            try
            {
                return p_fnc_leer(p_str_rutaArchivo);
            }
            catch (Exception ex)
            {
                p_str_error = ex.Message;
                return null;
            }
        }
        #endregion

        #region Archivos de los registros
        /// <summary>The id of the first file of record p_str_idObjeto (of any table), 0 when it has none.</summary>
        public int f_int_obtenerID(string p_str_idObjeto)
        {
            int t_int_idObjeto;
            if (!int.TryParse(p_str_idObjeto, out t_int_idObjeto)) return 0;
            DataTable t_dtt = gen_archivo.f_dtt_archivosXObjeto(null, t_int_idObjeto, false, m_str_eid);
            return t_dtt.Rows.Count > 0 ? Convert.ToInt32(t_dtt.Rows[0]["id"]) : 0;
        }

        /// <summary>Writes the file to p_str_ruta and saves its row (new when a_int_id is 0). Returns "" or the error text.</summary>
        private string fp_str_guardar(gen_archivo p_obj_archivo, byte[] p_bte_archivo, string p_str_ruta, string p_str_uid, string p_str_eid)
        {
            try
            {
                fp_str_escribir(p_bte_archivo, Path.GetDirectoryName(p_str_ruta), Path.GetFileName(p_str_ruta), true);
                p_obj_archivo.a_str_ruta = p_str_ruta;
                return p_obj_archivo.a_int_id > 0 ? p_obj_archivo.f_strActualizar() : p_obj_archivo.f_strInsertar(p_str_uid, p_str_eid);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>The row of file p_str_arch of a record, null when missing.</summary>
        private DataRow fp_drw_archivo(string p_str_tabla, int p_int_idObjeto, string p_str_arch, string p_str_eid)
        {
            return gen_archivo.f_dtt_archivosXObjeto(p_str_tabla, p_int_idObjeto, false, p_str_eid).Rows.Cast<DataRow>()
                .FirstOrDefault(r => string.Equals(r["archivo"].ToString(), p_str_arch, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Saves the bytes as file p_str_arch of the record, in its folder. Returns "ok|id" or "fallo|mensaje".</summary>
        public string f_str_guardarArchivo(byte[] p_by_data, string p_str_tabla, int p_int_idObjeto, string p_str_descripcion, string p_str_arch, int p_int_usuarioActual, string p_str_eid)
        {
            gen_archivo t_obj_archivo = new gen_archivo(p_int_usuarioActual) { a_str_tabla = p_str_tabla, a_int_idObjeto = p_int_idObjeto, a_str_descripcion = p_str_descripcion, a_str_archivo = p_str_arch };
            string t_str_error = fp_str_guardar(t_obj_archivo, p_by_data, fp_str_unir(fp_str_carpeta(p_str_tabla, p_int_idObjeto, false), p_str_arch), m_str_uid, p_str_eid);
            return t_str_error == "" ? respuesta.ok + "|" + t_obj_archivo.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>Saves a copy of the file at p_str_rutaArchivo, under its own name. Returns "ok|id" or "fallo|mensaje".</summary>
        public string f_str_guardarArchivo(string p_str_rutaArchivo, string p_str_tabla, int p_int_idObjeto, string p_str_descripcion, int p_int_usuarioActual, string p_str_eid)
        {
            if (!File.Exists(p_str_rutaArchivo)) return respuesta.fallo + "|No existe el archivo: " + p_str_rutaArchivo;
            return f_str_guardarArchivo(File.ReadAllBytes(p_str_rutaArchivo), p_str_tabla, p_int_idObjeto, p_str_descripcion, Path.GetFileName(p_str_rutaArchivo), p_int_usuarioActual, p_str_eid);
        }

        /// <summary>The rows of the files of a record.</summary>
        public DataTable p_dtt_archivosXTabla(string p_str_tabla, int p_int_idObjeto)
        {
            return gen_archivo.f_dtt_archivosXObjeto(p_str_tabla, p_int_idObjeto, false, m_str_eid);
        }

        /// <summary>The content of file p_str_arch of a record; null when it is missing.</summary>
        public byte[] f_byt_descargarArchivo(string p_str_tabla, string p_str_idObjeto, string p_str_arch)
        {
            int t_int_idObjeto;
            int.TryParse(p_str_idObjeto, out t_int_idObjeto);
            DataRow t_drw = fp_drw_archivo(p_str_tabla, t_int_idObjeto, p_str_arch, m_str_eid);
            string t_str_ruta = t_drw != null ? t_drw["ruta"].ToString() : fp_str_unir(fp_str_carpeta(p_str_tabla, t_int_idObjeto, false), p_str_arch);
            return File.Exists(t_str_ruta) ? File.ReadAllBytes(t_str_ruta) : null;
        }

        /// <summary>Replaces the content and description of file p_str_arch of a record. Returns "ok|id" or "fallo|mensaje".</summary>
        public string f_str_editarArchivos(byte[] p_by_data, string p_str_tabla, int p_int_idObjeto, string p_str_descripcion, string p_str_arch, int p_int_usuarioActual, string p_str_eid)
        {
            DataRow t_drw = fp_drw_archivo(p_str_tabla, p_int_idObjeto, p_str_arch, p_str_eid);
            if (t_drw == null) return respuesta.fallo + "|No existe el archivo " + p_str_arch;
            gen_archivo t_obj_archivo = new gen_archivo(Convert.ToInt32(t_drw["id"]), p_int_usuarioActual) { a_str_descripcion = p_str_descripcion };
            string t_str_error = fp_str_guardar(t_obj_archivo, p_by_data, t_obj_archivo.a_str_ruta, m_str_uid, p_str_eid);
            return t_str_error == "" ? respuesta.ok + "|" + t_obj_archivo.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>The number of files of record p_int_elemento.</summary>
        public int f_str_contarArchivos(int p_int_elemento, string p_str_tabla)
        {
            return gen_archivo.f_dtt_archivosXObjeto(p_str_tabla, p_int_elemento, false, m_str_eid).Rows.Count;
        }

        /// <summary>
        /// Writes the Base64 content as p_str_nombreArchivo in folder p_str_ruta (by default the
        /// record's folder, its principal\ subfolder for a principal file) and saves the row.
        /// A principal file first unmarks the record's other principal files.
        /// </summary>
        private string fp_str_cargar(gen_archivo p_obj_archivo, string p_str_Base64, string p_str_ruta, bool p_bol_esPrincipal, string p_str_uid, string p_str_eid)
        {
            try
            {
                byte[] t_bte_archivo = Convert.FromBase64String(p_str_Base64);
                if (p_bol_esPrincipal)
                {
                    (respuesta respuesta, string p_str_mensaje) t_tup = f_str_desmarcarArchivoPrincipal(p_obj_archivo.a_int_idObjeto, p_obj_archivo.a_str_tabla, "");
                    if (t_tup.respuesta == respuesta.fallo) return respuesta.fallo + "|" + t_tup.p_str_mensaje;
                    if (p_obj_archivo.a_int_id > 0) p_obj_archivo.a_str_ruta = new gen_archivo(p_obj_archivo.a_int_id, m_int_idUsuario).a_str_ruta;
                }
                string t_str_anterior = p_obj_archivo.a_str_ruta;
                string t_str_carpeta = string.IsNullOrWhiteSpace(p_str_ruta) ? fp_str_carpeta(p_obj_archivo.a_str_tabla, p_obj_archivo.a_int_idObjeto, p_bol_esPrincipal) : p_str_ruta;
                p_obj_archivo.a_bol_esPrincipal = p_bol_esPrincipal;
                string t_str_error = fp_str_guardar(p_obj_archivo, t_bte_archivo, fp_str_unir(t_str_carpeta, p_obj_archivo.a_str_archivo), p_str_uid, p_str_eid);
                if (t_str_error != "") return respuesta.fallo + "|" + t_str_error;
                if (!string.IsNullOrEmpty(t_str_anterior) && !string.Equals(t_str_anterior, p_obj_archivo.a_str_ruta, StringComparison.OrdinalIgnoreCase) && File.Exists(t_str_anterior)) File.Delete(t_str_anterior);
                return "";
            }
            catch (Exception ex)
            {
                return respuesta.fallo + "|" + ex.Message;
            }
        }

        public string f_str_cargarArchivo(int p_int_idObjeto, string p_str_tabla, string p_str_descripcion, string p_str_Base64, string p_str_nombreArchivo, string p_str_ruta, bool p_bol_esPrincipal, int p_int_idUsuario, string p_str_uid, string p_str_eid)
        {
            gen_archivo t_obj_archivo = new gen_archivo(p_int_idUsuario) { a_str_tabla = p_str_tabla, a_int_idObjeto = p_int_idObjeto, a_str_descripcion = p_str_descripcion, a_str_archivo = p_str_nombreArchivo };
            return fp_str_cargar(t_obj_archivo, p_str_Base64, p_str_ruta, p_bol_esPrincipal, p_str_uid, p_str_eid);
        }

        /// <summary>Replaces file p_int_idArchivo (content, name, place and data); the old physical file goes when its path changes.</summary>
        public string f_str_actualizarArchivo(int p_int_idArchivo, int p_int_idObjeto, string p_str_tabla, string p_str_descripcion, string p_str_Base64, string p_str_nombreArchivo, string p_str_codigo, string p_str_ruta, bool p_bol_esPrincipal)
        {
            gen_archivo t_obj_archivo = new gen_archivo(p_int_idArchivo, m_int_idUsuario);
            if (t_obj_archivo.a_int_id == 0) return respuesta.fallo + "|No existe el archivo " + p_int_idArchivo;
            t_obj_archivo.a_int_idObjeto = p_int_idObjeto;
            t_obj_archivo.a_str_tabla = p_str_tabla;
            t_obj_archivo.a_str_descripcion = p_str_descripcion;
            t_obj_archivo.a_str_archivo = p_str_nombreArchivo;
            t_obj_archivo.a_str_archivo_codigo = p_str_codigo;
            return fp_str_cargar(t_obj_archivo, p_str_Base64, p_str_ruta, p_bol_esPrincipal, m_str_uid, m_str_eid);
        }

        public string f_str_upserArchivo(int p_int_idArchivo, int p_int_idObjeto, string p_str_tabla, string p_str_descripcion, string p_str_Base64, string p_str_nombreArchivo, string p_str_codigo, string p_str_ruta, bool p_bol_esPrincipal)
        {
            if (p_int_idArchivo > 0) return f_str_actualizarArchivo(p_int_idArchivo, p_int_idObjeto, p_str_tabla, p_str_descripcion, p_str_Base64, p_str_nombreArchivo, p_str_codigo, p_str_ruta, p_bol_esPrincipal);
            gen_archivo t_obj_archivo = new gen_archivo(m_int_idUsuario) { a_str_tabla = p_str_tabla, a_int_idObjeto = p_int_idObjeto, a_str_descripcion = p_str_descripcion, a_str_archivo = p_str_nombreArchivo, a_str_archivo_codigo = p_str_codigo };
            return fp_str_cargar(t_obj_archivo, p_str_Base64, p_str_ruta, p_bol_esPrincipal, m_str_uid, m_str_eid);
        }

        /// <summary>
        /// The files in folder p_str_ruta; when there are none (or no folder is given), the files of
        /// the record, only its principal one when p_bol_esPrincipal. Each row carries its content
        /// in column base64 ("" when the physical file is missing).
        /// </summary>
        public DataTable f_dtt_obtenerArchivoBase64(string p_str_ruta, string p_str_tabla, int p_int_idObjeto, bool p_bol_esPrincipal)
        {
            DataTable t_dtt = string.IsNullOrWhiteSpace(p_str_ruta) ? null : gen_archivo.f_dtt_archivosXRuta(p_str_ruta, true, m_str_eid);
            if (t_dtt == null || t_dtt.Rows.Count == 0) t_dtt = gen_archivo.f_dtt_archivosXObjeto(p_str_tabla, p_int_idObjeto, p_bol_esPrincipal, m_str_eid);
            t_dtt.Columns.Add("base64", typeof(string));
            foreach (DataRow t_drw in t_dtt.Rows)
            {
                string t_str_ruta = t_drw["ruta"].ToString();
                t_drw["base64"] = File.Exists(t_str_ruta) ? Convert.ToBase64String(File.ReadAllBytes(t_str_ruta)) : "";
            }
            return t_dtt;
        }

        /// <summary>
        /// Moves the temporary files (uploads/temporales/...) that the rich text links to into the
        /// record's folder, saves them as its files and points the links of both texts there.
        /// </summary>
        public string f_str_moverArchivoTextoEnriquecido(int p_int_idObjeto, string p_str_tabla, ref string p_str_textoEnriquecido, ref string p_str_texto)
        {
            const string c_str_temporales = "uploads/temporales/";
            foreach (string t_str_enlace in Regex.Matches(p_str_textoEnriquecido ?? "", Regex.Escape(c_str_temporales) + "([^\"'\\s<>?#/\\\\]+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct())
            {
                string t_str_nombre = Uri.UnescapeDataString(t_str_enlace);
                string t_str_resultado = f_str_moverArchivo(p_int_idObjeto, p_str_tabla, t_str_nombre, t_str_nombre, fp_str_carpetaTemporales(), true);
                if (t_str_resultado.StartsWith(respuesta.fallo.ToString())) return t_str_resultado;
                string t_str_nuevo = "archivos/" + p_str_tabla + "/" + p_int_idObjeto + "/" + t_str_enlace;
                p_str_textoEnriquecido = p_str_textoEnriquecido.Replace(c_str_temporales + t_str_enlace, t_str_nuevo);
                p_str_texto = p_str_texto?.Replace(c_str_temporales + t_str_enlace, t_str_nuevo);
            }
            return "";
        }

        /// <summary>
        /// Saves file p_str_nombreArchivo of folder p_str_rutaOrigen as a file of the record, moving
        /// it into the record's folder; with p_bol_guardarEnFisico false it is not put on that
        /// physical path and its row points where it is. Returns "ok|id" or "fallo|mensaje".
        /// </summary>
        public string f_str_moverArchivo(int p_int_idObjeto, string p_str_tabla, string p_str_descripcion, string p_str_nombreArchivo, string p_str_rutaOrigen, bool p_bol_guardarEnFisico)
        {
            string t_str_ruta = fp_str_unir(p_str_rutaOrigen, p_str_nombreArchivo);
            if (!File.Exists(t_str_ruta)) return respuesta.fallo + "|No existe el archivo: " + t_str_ruta;
            if (p_bol_guardarEnFisico)
            {
                string t_str_resultado = f_str_moverArchivo(p_str_nombreArchivo, p_str_rutaOrigen, fp_str_carpeta(p_str_tabla, p_int_idObjeto, false));
                if (t_str_resultado.StartsWith(respuesta.fallo.ToString())) return t_str_resultado;
                t_str_ruta = t_str_resultado.Substring(t_str_resultado.IndexOf('|') + 1);
            }
            gen_archivo t_obj_archivo = new gen_archivo(m_int_idUsuario) { a_str_tabla = p_str_tabla, a_int_idObjeto = p_int_idObjeto, a_str_descripcion = p_str_descripcion, a_str_archivo = p_str_nombreArchivo, a_str_ruta = t_str_ruta };
            string t_str_error = t_obj_archivo.f_strInsertar(m_str_uid, m_str_eid);
            return t_str_error == "" ? respuesta.ok + "|" + t_obj_archivo.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>Moves file p_str_archivo from one folder to another. Returns "ok|new path" or "fallo|mensaje".</summary>
        public string f_str_moverArchivo(string p_str_archivo, string p_str_rutaOrigen, string p_str_rutaDestino)
        {
            return fp_str_mover(fp_str_unir(p_str_rutaOrigen, p_str_archivo), fp_str_unir(p_str_rutaDestino, p_str_archivo));
        }

        /// <summary>The content of the record's principal file as Base64, "" when it has none.</summary>
        public string f_str_base64ArchivoPrincipal(string p_str_tabla, int p_ind_idObjeto)
        {
            DataTable t_dtt = f_dtt_obtenerArchivoBase64("", p_str_tabla, p_ind_idObjeto, true);
            return t_dtt.Rows.Count > 0 ? t_dtt.Rows[0]["base64"].ToString() : "";
        }

        /// <summary>Stores in each file row of the company the size in bytes of its physical file (0 when missing).</summary>
        public void f_calcularTamanoArchivos()
        {
            foreach (DataRow t_drw in gen_archivo.f_dttgen_archivos("", "id", "id, ruta", m_str_eid).Rows)
            {
                string t_str_ruta = t_drw["ruta"].ToString();
                gen_archivo t_obj_archivo = new gen_archivo(Convert.ToInt32(t_drw["id"]), m_int_idUsuario);
                t_obj_archivo.a_int_tamano = File.Exists(t_str_ruta) ? (int)new FileInfo(t_str_ruta).Length : 0;
                t_obj_archivo.f_strActualizar();
            }
        }

        /// <summary>File p_int_id with its content; null when there is no such row.</summary>
        public ArchivoModel f_obj_obtenerArchivo(int p_int_id)
        {
            gen_archivo t_obj_archivo = new gen_archivo(p_int_id, m_int_idUsuario);
            return t_obj_archivo.a_int_id == 0 ? null : fp_obj_modelo(t_obj_archivo.a_str_archivo, t_obj_archivo.a_str_descripcion, t_obj_archivo.a_str_ruta, true);
        }

        /// <summary>Image p_str_nombreImagen of folder p_str_carpeta of the site, with its content; null when missing.</summary>
        public ArchivoModel f_obj_obtenerImagenArchivo(string p_str_carpeta, string p_str_nombreImagen)
        {
            string t_str_ruta = fp_str_unir(fp_str_unir(PathSammweb, p_str_carpeta), p_str_nombreImagen);
            return File.Exists(t_str_ruta) ? fp_obj_modelo(p_str_nombreImagen, "", t_str_ruta, true) : null;
        }

        public Task<List<ArchivoModel>> f_lst_obtenerArchivosXTablaAsync(string p_str_tabla, string p_int_id)
        {
            return Task.Run(() =>
            {
                int t_int_id;
                int.TryParse(p_int_id, out t_int_id);
                return gen_archivo.f_dtt_archivosXObjeto(p_str_tabla, t_int_id, false, m_str_eid).Rows.Cast<DataRow>()
                    .Select(r => fp_obj_modelo(r["archivo"].ToString(), r["descripcion"].ToString(), r["ruta"].ToString(), false)).ToList();
            });
        }

        /// <summary>
        /// Unmarks the principal files of the record; those in folder p_str_rutaPrincipal (by default
        /// the record's principal\ folder) move to the record's folder.
        /// </summary>
        public (respuesta respuesta, string p_str_mensaje) f_str_desmarcarArchivoPrincipal(int p_int_idObjeto, string p_str_tabla, string p_str_rutaPrincipal)
        {
            string t_str_carpetaPrincipal = (string.IsNullOrWhiteSpace(p_str_rutaPrincipal) ? fp_str_carpeta(p_str_tabla, p_int_idObjeto, true) : p_str_rutaPrincipal).TrimEnd('\\', '/') + "\\";
            int t_int_desmarcados = 0;
            foreach (DataRow t_drw in gen_archivo.f_dtt_archivosXObjeto(p_str_tabla, p_int_idObjeto, true, m_str_eid).Rows)
            {
                gen_archivo t_obj_archivo = new gen_archivo(Convert.ToInt32(t_drw["id"]), m_int_idUsuario);
                if ((t_obj_archivo.a_str_ruta ?? "").StartsWith(t_str_carpetaPrincipal, StringComparison.OrdinalIgnoreCase))
                {
                    string t_str_resultado = fp_str_mover(t_obj_archivo.a_str_ruta, fp_str_unir(fp_str_carpeta(p_str_tabla, p_int_idObjeto, false), t_obj_archivo.a_str_archivo));
                    if (t_str_resultado.StartsWith(respuesta.fallo.ToString())) return (respuesta.fallo, t_str_resultado.Substring(t_str_resultado.IndexOf('|') + 1));
                    t_obj_archivo.a_str_ruta = t_str_resultado.Substring(t_str_resultado.IndexOf('|') + 1);
                }
                t_obj_archivo.a_bol_esPrincipal = false;
                string t_str_error = t_obj_archivo.f_strActualizar();
                if (t_str_error != "") return (respuesta.fallo, t_str_error);
                t_int_desmarcados++;
            }
            return (respuesta.ok, "Archivos desmarcados: " + t_int_desmarcados);
        }

        /// <summary>Deletes the row of file p_int_idArchivo, and its physical file when p_bol_eliminarRutaFisica.</summary>
        public string f_str_eliminarArchivo(int p_int_idArchivo, bool p_bol_eliminarRutaFisica = false)
        {
            gen_archivo t_obj_archivo = new gen_archivo(p_int_idArchivo, m_int_idUsuario);
            if (t_obj_archivo.a_int_id == 0) return respuesta.fallo + "|No existe el archivo " + p_int_idArchivo;
            try
            {
                if (p_bol_eliminarRutaFisica && File.Exists(t_obj_archivo.a_str_ruta)) File.Delete(t_obj_archivo.a_str_ruta);
                string t_str_error = gen_archivo.f_str_eliminar(p_int_idArchivo);
                return t_str_error == "" ? "" : respuesta.fallo + "|" + t_str_error;
            }
            catch (Exception ex)
            {
                return respuesta.fallo + "|" + ex.Message;
            }
        }

        /// <summary>Deletes the physical file at p_str_ruta and the rows that point to it.</summary>
        public string f_str_eliminarArchivo(string p_str_ruta)
        {
            DataTable t_dtt = gen_archivo.f_dtt_archivosXRuta(p_str_ruta, false, m_str_eid);
            if (t_dtt.Rows.Count == 0 && !File.Exists(p_str_ruta)) return respuesta.fallo + "|No existe el archivo: " + p_str_ruta;
            try
            {
                if (File.Exists(p_str_ruta)) File.Delete(p_str_ruta);
                foreach (DataRow t_drw in t_dtt.Rows)
                {
                    string t_str_error = gen_archivo.f_str_eliminar(Convert.ToInt32(t_drw["id"]));
                    if (t_str_error != "") return respuesta.fallo + "|" + t_str_error;
                }
                return "";
            }
            catch (Exception ex)
            {
                return respuesta.fallo + "|" + ex.Message;
            }
        }
        #endregion

        #region Archivos sueltos y texto
        /// <summary>Copies a file into folder p_str_rutaDestino under its own name, replacing what is there.</summary>
        public bool f_bol_copiarArchivo(string p_str_rutaArchivoOrigen, string p_str_rutaDestino, out string p_str_error)
        {
            p_str_error = "";
            if (!File.Exists(p_str_rutaArchivoOrigen))
            {
                p_str_error = "No existe el archivo: " + p_str_rutaArchivoOrigen;
                return false;
            }
            try
            {
                f_vd_asegurarDirectorio(p_str_rutaDestino);
                File.Copy(p_str_rutaArchivoOrigen, fp_str_unir(p_str_rutaDestino, Path.GetFileName(p_str_rutaArchivoOrigen)), true);
                return true;
            }
            catch (Exception ex)
            {
                p_str_error = ex.Message;
                return false;
            }
        }

        /// <summary>The bytes of a text: Base64 decoded when p_str_tipoCodificacion is base64, else in that encoding (utf-8, ...).</summary>
        public byte[] f_bte_decodificarArchivo(string p_str_archivo, string p_str_tipoCodificacion)
        {
            return string.Equals(p_str_tipoCodificacion, "base64", StringComparison.OrdinalIgnoreCase)
                ? Convert.FromBase64String(p_str_archivo)
                : Encoding.GetEncoding(p_str_tipoCodificacion).GetBytes(p_str_archivo);
        }

        public string f_str_crearYalamacenarTxt(string p_str_nombreArchivo, string p_str_carpetaDestino, string p_str_texto, bool p_bol_appendTexto = false)
        {
            return f_str_escribirArchivoUtf8(fp_str_unir(p_str_carpetaDestino, p_str_nombreArchivo), p_str_texto, p_bol_appendTexto);
        }

        /// <summary>
        /// The text of a file, its lines joined by a line break when p_bol_nuevaLineaXSaltoDeLinea,
        /// else joined with nothing between them; null when it cannot be read.
        /// </summary>
        public string f_str_leerArchivoTxt(string p_str_rutaArchivo, out string p_str_error, bool p_bol_nuevaLineaXSaltoDeLinea = false)
        {
            return fp_str_leer(p_str_rutaArchivo, r => string.Join(p_bol_nuevaLineaXSaltoDeLinea ? Environment.NewLine : "", File.ReadAllLines(r)), out p_str_error);
        }

        public bool f_bol_existeArchivo(string p_str_rutaArchivo)
        {
            return File.Exists(p_str_rutaArchivo);
        }

        /// <summary>The whole text of a UTF-8 file; null when it cannot be read.</summary>
        public string f_str_leerArchivoUtf8(string p_str_rutaArchivo, out string p_str_error)
        {
            return fp_str_leer(p_str_rutaArchivo, r => File.ReadAllText(r, Encoding.UTF8), out p_str_error);
        }

        public void f_vd_asegurarDirectorio(string p_str_rutaDirectorio)
        {
            if (!Directory.Exists(p_str_rutaDirectorio)) Directory.CreateDirectory(p_str_rutaDirectorio);
        }

        /// <summary>Writes (or appends) the text as UTF-8 without BOM, making its folder. Returns "" or the error text.</summary>
        public string f_str_escribirArchivoUtf8(string p_str_rutaArchivo, string p_str_contenido, bool p_bol_adjuntar = false)
        {
            try
            {
                string t_str_carpeta = Path.GetDirectoryName(p_str_rutaArchivo);
                if (!string.IsNullOrEmpty(t_str_carpeta)) f_vd_asegurarDirectorio(t_str_carpeta);
                if (p_bol_adjuntar) File.AppendAllText(p_str_rutaArchivo, p_str_contenido, new UTF8Encoding(false));
                else File.WriteAllText(p_str_rutaArchivo, p_str_contenido, new UTF8Encoding(false));
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Decodes the Base64 content into p_bte_archivo and, unless p_bol_guardarEnBD (the caller
        /// keeps the bytes in the database), writes it as p_str_ruta\p_str_nombreArchivo, given in
        /// p_str_rutaFisica. Returns "" or the error text.
        /// </summary>
        public string f_str_generarArchivo(bool p_bol_guardarEnBD, string p_str_nombreArchivo, string p_str_ruta, string p_str_Base64, out byte[] p_bte_archivo, out string p_str_rutaFisica)
        {
            p_bte_archivo = null;
            p_str_rutaFisica = "";
            try
            {
                p_bte_archivo = Convert.FromBase64String(p_str_Base64);
                if (!p_bol_guardarEnBD) p_str_rutaFisica = fp_str_escribir(p_bte_archivo, p_str_ruta, p_str_nombreArchivo, true);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>Writes the bytes as carpeta\nombre. Returns "ok|path" or "fallo|mensaje".</summary>
        public string f_str_generarArchivo(byte[] p_bte_archivo, string p_str_nombreArchivo, string p_str_rutaCarpetaDestino, bool p_bol_crearSiExiste = false)
        {
            try
            {
                return respuesta.ok + "|" + fp_str_escribir(p_bte_archivo, p_str_rutaCarpetaDestino, p_str_nombreArchivo, p_bol_crearSiExiste);
            }
            catch (Exception ex)
            {
                return respuesta.fallo + "|" + ex.Message;
            }
        }

        /// <summary>
        /// Writes the ZIP as carpeta\nombre and extracts it into carpeta\nombre-without-extension,
        /// emptied first when p_bol_limpiarAntes (else files are replaced). Returns that folder; a
        /// failure throws.
        /// </summary>
        public string f_str_generarYExtraerZIP(byte[] p_bte_archivo, string p_str_nombreArchivo, string p_str_rutaCarpetaDestino, bool p_bol_limpiarAntes = true)
        {
            string t_str_zip = fp_str_escribir(p_bte_archivo, p_str_rutaCarpetaDestino, p_str_nombreArchivo, true);
            string t_str_carpeta = fp_str_unir(p_str_rutaCarpetaDestino, Path.GetFileNameWithoutExtension(p_str_nombreArchivo));
            if (p_bol_limpiarAntes && Directory.Exists(t_str_carpeta)) Directory.Delete(t_str_carpeta, true);
            f_vd_asegurarDirectorio(t_str_carpeta);
            using (ZipArchive t_zip = ZipFile.OpenRead(t_str_zip))
            {
                foreach (ZipArchiveEntry t_ent in t_zip.Entries)
                {
                    string t_str_destino = fp_str_unir(t_str_carpeta, t_ent.FullName.Replace('/', '\\'));
                    if (t_ent.Name == "") { f_vd_asegurarDirectorio(t_str_destino); continue; }
                    f_vd_asegurarDirectorio(Path.GetDirectoryName(t_str_destino));
                    t_ent.ExtractToFile(t_str_destino, true);
                }
            }
            return t_str_carpeta;
        }

        /// <summary>Renames the file to identificador_nombre in its folder. Returns "ok|new path" or "fallo|mensaje".</summary>
        public string f_str_aislarArchivo(string p_str_rutaArchivo, string p_str_identificadorArchivos)
        {
            return fp_str_mover(p_str_rutaArchivo, fp_str_unir(Path.GetDirectoryName(p_str_rutaArchivo), p_str_identificadorArchivos + "_" + Path.GetFileName(p_str_rutaArchivo)));
        }

        /// <summary>The file name of p_str_nombreArchivo (a name or a path) without the isolating identifier.</summary>
        public string f_str_obtenerNombreOriginalArchivo(string p_str_nombreArchivo, string p_str_identificadorArchivos)
        {
            string t_str_nombre = Path.GetFileName(p_str_nombreArchivo);
            return !string.IsNullOrEmpty(p_str_identificadorArchivos) && t_str_nombre.StartsWith(p_str_identificadorArchivos + "_")
                ? t_str_nombre.Substring(p_str_identificadorArchivos.Length + 1) : t_str_nombre;
        }

        /// <summary>Gives an isolated file its original name back. Returns "ok|new path" or "fallo|mensaje".</summary>
        public string f_str_restaurarNombreArchivo(string p_str_rutaArchivo, string p_str_identificadorArchivos)
        {
            string t_str_nombre = f_str_obtenerNombreOriginalArchivo(p_str_rutaArchivo, p_str_identificadorArchivos);
            if (t_str_nombre == Path.GetFileName(p_str_rutaArchivo) && File.Exists(p_str_rutaArchivo)) return respuesta.ok + "|" + p_str_rutaArchivo;
            return fp_str_mover(p_str_rutaArchivo, fp_str_unir(Path.GetDirectoryName(p_str_rutaArchivo), t_str_nombre));
        }

        /// <summary>Writes the bytes to uploads\temporales\ under a generated name (a GUID, "_", the given name); Descripcion is the given name.</summary>
        public ArchivoModel f_obj_generarArchivoTemporal(byte[] p_bte_archivo, string p_str_nombreArchivo)
        {
            string t_str_nombre = Guid.NewGuid().ToString("N") + "_" + p_str_nombreArchivo;
            return fp_obj_modelo(t_str_nombre, p_str_nombreArchivo, fp_str_escribir(p_bte_archivo, fp_str_carpetaTemporales(), t_str_nombre, true), true);
        }
        #endregion
    }
}
