/*
 * Declares the file contract used across the program: storing content given as byte arrays, Base64
 * strings or existing paths against a table name and object id; reading it back as DataTable rows,
 * byte arrays, Base64 text or ArchivoModel objects; and plain file-system work such as copying,
 * moving, reading and writing text, ensuring directories and building or extracting ZIP content.
 * The only state the interface exposes is two read-write string properties. Several operations are
 * overloaded, and the type of the leading argument decides which one a call binds to.
 */
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using capadatos;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using renrevan.Modelos.Utilitario;
using System.Threading.Tasks;

namespace renrevan
{
    public interface IArchivo
    {
        /// <summary>
        /// Both properties have setters on the interface, so any code holding an IArchivo can
        /// replace these values, not only the code that created the instance.
        /// </summary>
        string PathSammweb { get; set; }
        string UriSammweb { get; set; }
        /// <summary>
        /// Overloaded: this form takes the content as a byte array plus a separate file name, while
        /// the next takes a path string and has no name parameter, so a byte[] or string first
        /// argument picks the overload.
        /// </summary>
        string f_str_guardarArchivo(byte[] p_by_data, string p_str_tabla, int p_int_idObjeto, string p_str_descripcion, string p_str_arch, int p_int_usuarioActual, string p_str_eid);
        string f_str_guardarArchivo(string p_str_rutaArchivo, string p_str_tabla, int p_int_idObjeto, string p_str_descripcion, int p_int_usuarioActual, string p_str_eid);
        DataTable p_dtt_archivosXTabla(string p_str_tabla, int p_int_idObjeto);
        byte[] f_byt_descargarArchivo(string p_str_tabla, string p_str_idObjeto, string p_str_arch);
        /// <summary>
        /// Has exactly the parameter list of the byte-array f_str_guardarArchivo overload, so a
        /// call can switch between saving and editing without reshaping its arguments.
        /// </summary>
        string f_str_editarArchivos(byte[] p_by_data, string p_str_tabla, int p_int_idObjeto, string p_str_descripcion, string p_str_arch, int p_int_usuarioActual, string p_str_eid);
        /// <summary>
        /// Returns an int, unlike the string results around it, and takes the element id before the
        /// table name, the reverse of the order used by the other table-and-id members here.
        /// </summary>
        int f_str_contarArchivos(int p_int_elemento, string p_str_tabla);

        /// <summary>
        /// Unlike f_str_actualizarArchivo and f_str_upserArchivo, this takes a user id and the
        /// p_str_uid and p_str_eid strings, but no archive id and no p_str_codigo.
        /// </summary>
        string f_str_cargarArchivo(int p_int_idObjeto, string p_str_tabla, string p_str_descripcion, string p_str_Base64, string p_str_nombreArchivo, string p_str_ruta, bool p_bol_esPrincipal, int p_int_idUsuario, string p_str_uid, string p_str_eid);
        string f_str_actualizarArchivo(int p_int_idArchivo, int p_int_idObjeto, string p_str_tabla, string p_str_descripcion, string p_str_Base64, string p_str_nombreArchivo, string p_str_codigo, string p_str_ruta, bool p_bol_esPrincipal);

        /// <summary>
        /// Same parameter list as f_str_actualizarArchivo, archive id first, so the two are
        /// interchangeable at the call site.
        /// </summary>
        string f_str_upserArchivo(int p_int_idArchivo, int p_int_idObjeto, string p_str_tabla, string p_str_descripcion, string p_str_Base64, string p_str_nombreArchivo, string p_str_codigo, string p_str_ruta, bool p_bol_esPrincipal);

        // Obtiene el archivo principal obtenido por la ruta o si no existe ninguno por la tabla
        DataTable f_dtt_obtenerArchivoBase64(string p_str_ruta, string p_str_tabla, int p_int_idObjeto, bool p_bol_esPrincipal);

        // Mueve los archivos del texto enriquecido
        string f_str_moverArchivoTextoEnriquecido(int p_int_idObjeto, string p_str_tabla, ref string p_str_textoEnriquecido, ref string p_str_texto);

        /// <summary>
        /// Overloaded: this form ties the move to a table and object id and carries a bool for
        /// physical saving, while the next takes only a file name plus source and destination
        /// paths.
        /// </summary>
        string f_str_moverArchivo(int p_int_idObjeto, string p_str_tabla, string p_str_descripcion, string p_str_nombreArchivo, string p_str_rutaOrigen, bool p_bol_guardarEnFisico);
        string f_str_moverArchivo(string p_str_archivo, string p_str_rutaOrigen, string p_str_rutaDestino);
        /// <summary>
        /// C# makes the implementation assign p_str_error on every normal return, so the caller can
        /// read it whatever bool comes back.
        /// </summary>
        bool f_bol_copiarArchivo(string p_str_rutaArchivoOrigen, string p_str_rutaDestino, out string p_str_error);
        byte[] f_bte_decodificarArchivo(string p_str_archivo, string p_str_tipoCodificacion);
        /// <summary>
        /// Callers that omit p_bol_appendTexto pass false.
        /// </summary>
        string f_str_crearYalamacenarTxt(string p_str_nombreArchivo, string p_str_carpetaDestino, string p_str_texto, bool p_bol_appendTexto = false);
        /// <summary>
        /// p_str_error is an out parameter assigned on every normal return, and
        /// p_bol_nuevaLineaXSaltoDeLinea defaults to false.
        /// </summary>
        string f_str_leerArchivoTxt(string p_str_rutaArchivo, out string p_str_error, bool p_bol_nuevaLineaXSaltoDeLinea = false);
        bool f_bol_existeArchivo(string p_str_rutaArchivo);
        string f_str_leerArchivoUtf8(string p_str_rutaArchivo, out string p_str_error);
        void f_vd_asegurarDirectorio(string p_str_rutaDirectorio);
        /// <summary>
        /// Callers that omit p_bol_adjuntar pass false.
        /// </summary>
        string f_str_escribirArchivoUtf8(string p_str_rutaArchivo, string p_str_contenido, bool p_bol_adjuntar = false);
        string f_str_base64ArchivoPrincipal(string p_str_tabla, int p_ind_idObjeto);
        void f_calcularTamanoArchivos();

        /// <summary>
        /// Hands back two out values, the file bytes and a physical path, besides the string
        /// result; the other f_str_generarArchivo overload takes byte[] first, so a leading bool
        /// argument selects this one.
        /// </summary>
        string f_str_generarArchivo(bool p_bol_guardarEnBD, string p_str_nombreArchivo, string p_str_ruta, string p_str_Base64, out byte[] p_bte_archivo, out string p_str_rutaFisica);

        ArchivoModel f_obj_obtenerArchivo(int p_int_id);
        ArchivoModel f_obj_obtenerImagenArchivo(string p_str_carpeta, string p_str_nombreImagen);

        /// <summary>
        /// Consulta los archivos de manera asíncrona según la "tabla" del módulo y a la cual pertenece en la BD
        /// </summary>
        /// <param name="p_str_tabla">Módulo relacionado</param>
        /// <returns>Task<List<ArchivoModel>> Archivos del módulo</returns>
        Task<List<ArchivoModel>> f_lst_obtenerArchivosXTablaAsync(string p_str_tabla, string p_int_id);
        /// <summary>
        /// p_bol_limpiarAntes defaults to true, unlike every other optional flag in this interface,
        /// which defaults to false.
        /// </summary>
        string f_str_generarYExtraerZIP(byte[] p_bte_archivo, string p_str_nombreArchivo, string p_str_rutaCarpetaDestino, bool p_bol_limpiarAntes = true);
        /// <summary>
        /// p_bol_crearSiExiste defaults to false, so omitting it passes false.
        /// </summary>
        string f_str_generarArchivo(byte[] p_bte_archivo, string p_str_nombreArchivo, string p_str_rutaCarpetaDestino, bool p_bol_crearSiExiste = false);
        /// <summary>
        /// This member and the next two all take the same p_str_identificadorArchivos string
        /// alongside a path or a file name.
        /// </summary>
        string f_str_aislarArchivo(string p_str_rutaArchivo, string p_str_identificadorArchivos);
        string f_str_obtenerNombreOriginalArchivo(string p_str_nombreArchivo, string p_str_identificadorArchivos);
        string f_str_restaurarNombreArchivo(string p_str_rutaArchivo, string p_str_identificadorArchivos);
        /// <summary>
        /// Permite crear un archivo temporal en la ruta /uploads/temporales/ autogenerado
        /// Retorna un objeto de tipo ArchivoModel con los datos del archivo
        /// </summary>
        ArchivoModel f_obj_generarArchivoTemporal(byte[] p_bte_archivo, string p_str_nombreArchivo);

        (respuesta respuesta, string p_str_mensaje) f_str_desmarcarArchivoPrincipal(int p_int_idObjeto, string p_str_tabla, string p_str_rutaPrincipal);
        /// <summary>
        /// Overloaded on the first argument: an int archive id with p_bol_eliminarRutaFisica
        /// defaulting to false, or, on the next line, a single path string.
        /// </summary>
        string f_str_eliminarArchivo(int p_int_idArchivo, bool p_bol_eliminarRutaFisica = false);
        string f_str_eliminarArchivo(string p_str_ruta);
    }
}
