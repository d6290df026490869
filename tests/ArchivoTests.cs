/*
 * Exercises the file store that keeps records per table and record id and writes files under the
 * archivos folder of the site path. It covers saving, listing, downloading, editing and deleting,
 * and the principal file of a record and its replacement. It also covers moving temporary uploads
 * referenced from rich text, moving and copying, text and UTF-8 writing, base64 decoding, zip
 * extraction and the renaming used to set a file aside. The constructor repoints the service to a
 * temporary folder and wipes that folder, so each test starts with no files. All paths are written
 * with backslashes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using renrevan;
using Xunit;

/// <summary>
/// The file store on the stand-in database. The site folder is read from App.config, then set to an
/// absolute temporary folder (Mono maps backslashes well only in absolute paths).
/// </summary>
public class ArchivoTests
{
    /// <summary>
    /// Every test writes under this one folder in the system temporary directory.
    /// </summary>
    static readonly string Sitio = Path.Combine(Path.GetTempPath(), "renrevan_sitio_pruebas");
    readonly IArchivo a;

    public ArchivoTests()
    {
        BaseDatos.Nueva();
        a = FabricaArchivo.f_obj_obtenerArchivo(1, "01", "lic");
        // The configured site folder is checked before it is replaced, so a change in
        // configuration shows up here.
        Assert.Equal("sitio_pruebas", a.PathSammweb);
        a.PathSammweb = Sitio;
        // Deleting the folder recursively removes files left by an earlier run.
        if (Directory.Exists(Sitio)) Directory.Delete(Sitio, true);
    }

    static byte[] B(string s) => Encoding.UTF8.GetBytes(s);
    static string B64(string s) => Convert.ToBase64String(B(s));
    static string Texto(string ruta) => File.ReadAllText(ruta);

    [Fact]
    public async System.Threading.Tasks.Task GuardarListarDescargarEditarYEliminar()
    {
        // The bytes are written under archivos, then the table, then the record id, and the result
        // "ok|id" gives the new record's id.
        string r1 = a.f_str_guardarArchivo(B("hola"), "ter_tercero", 5, "contrato", "a.txt", 1, "01");
        Assert.StartsWith("ok|", r1);
        int id1 = int.Parse(r1.Split('|')[1]);
        Assert.Equal("hola", Texto(Sitio + "\\archivos\\ter_tercero\\5\\a.txt"));
        a.f_str_crearYalamacenarTxt("b.txt", Sitio + "\\otros", "bbb");
        // This overload takes a path to an existing file instead of bytes, and the next call shows
        // that a missing path is reported with the full path.
        int id2 = int.Parse(a.f_str_guardarArchivo(Sitio + "\\otros\\b.txt", "ter_tercero", 5, "rut", 1, "01").Split('|')[1]);
        Assert.Equal("fallo|No existe el archivo: " + Sitio + "\\otros\\x.txt", a.f_str_guardarArchivo(Sitio + "\\otros\\x.txt", "ter_tercero", 5, "", 1, "01"));

        Assert.Equal(2, a.p_dtt_archivosXTabla("ter_tercero", 5).Rows.Count);
        Assert.Equal(2, a.f_str_contarArchivos(5, "ter_tercero"));
        // Counts are kept per company code, so the same table and record under "02" count nothing.
        Assert.Equal(0, FabricaArchivo.f_obj_obtenerArchivo(1, "02", "lic").f_str_contarArchivos(5, "ter_tercero"));
        Assert.Equal(2, (await a.f_lst_obtenerArchivosXTablaAsync("ter_tercero", "5")).Count);
        Assert.Equal("bbb", Encoding.UTF8.GetString(a.f_byt_descargarArchivo("ter_tercero", "5", "b.txt")));
        // Downloading a name that is not stored returns null rather than failing.
        Assert.Null(a.f_byt_descargarArchivo("ter_tercero", "5", "z.txt"));

        // Editing by name keeps the record id, and an unknown name fails with the fallo| prefix.
        Assert.Equal("ok|" + id1, a.f_str_editarArchivos(B("adios"), "ter_tercero", 5, "nuevo", "a.txt", 1, "01"));
        Assert.StartsWith("fallo|", a.f_str_editarArchivos(B("x"), "ter_tercero", 5, "", "z.txt", 1, "01"));
        var m = a.f_obj_obtenerArchivo(id1);
        // The Url is relative and uses forward slashes even though the file was stored through
        // backslashed paths.
        Assert.Equal(("a.txt", "nuevo", "adios", "/archivos/ter_tercero/5/a.txt"), (m.Nombre, m.Descripcion, Encoding.UTF8.GetString(m.Contenido), m.Url));
        Assert.Null(a.f_obj_obtenerArchivo(99));

        // Without the second argument only the record is removed and the file stays on disk. With
        // true, the file is deleted too.
        Assert.Equal("", a.f_str_eliminarArchivo(id1));
        Assert.True(File.Exists(Sitio + "\\archivos\\ter_tercero\\5\\a.txt"));
        Assert.Equal("", a.f_str_eliminarArchivo(id2, true));
        Assert.False(File.Exists(Sitio + "\\archivos\\ter_tercero\\5\\b.txt"));
        Assert.Equal(0, a.f_str_contarArchivos(5, "ter_tercero"));
        Assert.Equal("fallo|No existe el archivo 99", a.f_str_eliminarArchivo(99));
        a.f_str_guardarArchivo(B("c"), "ter_tercero", 5, "", "c.txt", 1, "01");
        // Deleting by full path removes both the file and its record. A second attempt on the same
        // path fails.
        Assert.Equal("", a.f_str_eliminarArchivo(Sitio + "\\archivos\\ter_tercero\\5\\c.txt"));
        Assert.False(File.Exists(Sitio + "\\archivos\\ter_tercero\\5\\c.txt"));
        Assert.Equal(0, a.f_str_contarArchivos(5, "ter_tercero"));
        Assert.StartsWith("fallo|No existe el archivo", a.f_str_eliminarArchivo(Sitio + "\\archivos\\ter_tercero\\5\\c.txt"));
    }

    [Fact]
    public void ArchivoPrincipalYUpsert()
    {
        string principal = Sitio + "\\archivos\\equ_equipo\\7\\principal\\";
        // With the principal flag true, the file is written into a principal subfolder of the
        // record's folder, and success is an empty string.
        Assert.Equal("", a.f_str_cargarArchivo(7, "equ_equipo", "foto", B64("img1"), "f1.png", "", true, 1, "lic", "01"));
        Assert.Equal("img1", Texto(principal + "f1.png"));
        Assert.Equal(B64("img1"), a.f_str_base64ArchivoPrincipal("equ_equipo", 7));
        // A new principal file sends the old one out of the principal folder.
        Assert.Equal("", a.f_str_cargarArchivo(7, "equ_equipo", "foto", B64("img2"), "f2.png", "", true, 1, "lic", "01"));
        // After the second principal upload only f2.png remains in the principal folder, and
        // f1.png now sits one level up in the record's own folder.
        Assert.Equal(new[] { "f2.png" }, Directory.GetFiles(principal).Select(Path.GetFileName));
        Assert.Equal("img1", Texto(Sitio + "\\archivos\\equ_equipo\\7\\f1.png"));
        Assert.Equal(B64("img2"), a.f_str_base64ArchivoPrincipal("equ_equipo", 7));
        // With true the given folder is read, giving only the principal file. With false and a
        // folder that does not exist, both of record 7's files come back.
        var porRuta = a.f_dtt_obtenerArchivoBase64(principal, "equ_equipo", 7, true);
        Assert.Equal((1, "f2.png", B64("img2")), (porRuta.Rows.Count, porRuta.Rows[0]["archivo"], porRuta.Rows[0]["base64"]));
        Assert.Equal(2, a.f_dtt_obtenerArchivoBase64(Sitio + "\\vacia", "equ_equipo", 7, false).Rows.Count);

        // Unmarking clears the principal: its base64 becomes empty and the principal folder is
        // left with no files.
        var d = a.f_str_desmarcarArchivoPrincipal(7, "equ_equipo", "");
        Assert.Equal(respuesta.ok, d.respuesta);
        Assert.Equal("", a.f_str_base64ArchivoPrincipal("equ_equipo", 7));
        Assert.Empty(Directory.GetFiles(principal));

        // Id 0 inserts a new record. Passing the stored id with a folder replaces the old file,
        // writes the new one there and updates the row's name and code.
        Assert.Equal("", a.f_str_upserArchivo(0, 8, "equ_certificadoValor", "cert", B64("v1"), "c.pdf", "C1", "", false));
        int id = Convert.ToInt32(a.p_dtt_archivosXTabla("equ_certificadoValor", 8).Rows[0]["id"]);
        Assert.Equal("", a.f_str_upserArchivo(id, 8, "equ_certificadoValor", "cert", B64("v22"), "c2.pdf", "C2", Sitio + "\\certificados\\", false));
        Assert.False(File.Exists(Sitio + "\\archivos\\equ_certificadoValor\\8\\c.pdf"));
        Assert.Equal("v22", Texto(Sitio + "\\certificados\\c2.pdf"));
        var fila = a.p_dtt_archivosXTabla("equ_certificadoValor", 8).Rows[0];
        Assert.Equal(("c2.pdf", "C2"), (fila["archivo"], fila["archivo_codigo"]));
        Assert.Equal("fallo|No existe el archivo 99", a.f_str_upserArchivo(99, 8, "equ_certificadoValor", "", B64("x"), "x.pdf", "", "", false));
        // Text that is not base64 ends in a fallo| string instead of an exception.
        Assert.StartsWith("fallo|", a.f_str_cargarArchivo(8, "equ_certificadoValor", "", "no-es-base64", "y.pdf", "", false, 1, "lic", "01"));

        a.f_calcularTamanoArchivos();
        // The size is the byte count of the stored content, 3 for "v22".
        Assert.Equal(3, Convert.ToInt32(a.p_dtt_archivosXTabla("equ_certificadoValor", 8).Rows[0]["tamano"]));
    }

    [Fact]
    public void MoverCopiarTextoEnriquecidoYTemporal()
    {
        // The temporary name gets a prefix ahead of "_nota.png", and its Url lies under
        // /uploads/temporales.
        var t = a.f_obj_generarArchivoTemporal(B("tmp"), "nota.png");
        Assert.EndsWith("_nota.png", t.Nombre);
        Assert.Equal("/uploads/temporales/" + t.Nombre, t.Url);
        string rico = "<p>x</p><img src=\"http://sitio" + t.Url + "\">", texto = "ver " + t.Url;
        // Both strings are passed by ref and rewritten. Each temporary Url becomes the record's
        // archivos path, the host part of the img src is kept, and the file is moved out of the
        // temporary folder and registered once.
        Assert.Equal("", a.f_str_moverArchivoTextoEnriquecido(3, "doc_documento_ot", ref rico, ref texto));
        Assert.Equal("<p>x</p><img src=\"http://sitio/archivos/doc_documento_ot/3/" + t.Nombre + "\">", rico);
        Assert.Equal("ver /archivos/doc_documento_ot/3/" + t.Nombre, texto);
        Assert.False(File.Exists(t.Ubicacion));
        Assert.Equal("tmp", Texto(Sitio + "\\archivos\\doc_documento_ot\\3\\" + t.Nombre));
        Assert.Equal(1, a.f_str_contarArchivos(3, "doc_documento_ot"));
        string falta = "uploads/temporales/nada.png";
        Assert.StartsWith("fallo|No existe el archivo", a.f_str_moverArchivoTextoEnriquecido(3, "doc_documento_ot", ref falta, ref texto));

        a.f_str_crearYalamacenarTxt("m.txt", Sitio + "\\origen", "m");
        // With false the source is copied and left in place. With true it is moved. Each call
        // registers a record, so the count is 2.
        Assert.StartsWith("ok|", a.f_str_moverArchivo(4, "doc_documento_ot", "sin mover", "m.txt", Sitio + "\\origen", false));
        Assert.True(File.Exists(Sitio + "\\origen\\m.txt"));
        Assert.StartsWith("ok|", a.f_str_moverArchivo(4, "doc_documento_ot", "movido", "m.txt", Sitio + "\\origen", true));
        Assert.Equal("m", Texto(Sitio + "\\archivos\\doc_documento_ot\\4\\m.txt"));
        Assert.Equal(2, a.f_str_contarArchivos(4, "doc_documento_ot"));
        Assert.StartsWith("fallo|No existe el archivo", a.f_str_moverArchivo(4, "doc_documento_ot", "", "m.txt", Sitio + "\\origen", true));

        // This overload only moves between folders and returns the destination path after ok|. The
        // second move fails because the source is already gone.
        Assert.Equal("ok|" + Sitio + "\\destino\\m.txt", a.f_str_moverArchivo("m.txt", Sitio + "\\archivos\\doc_documento_ot\\4", Sitio + "\\destino"));
        Assert.StartsWith("fallo|", a.f_str_moverArchivo("m.txt", Sitio + "\\origen", Sitio + "\\destino"));
        // Copying keeps the source and sets the error to an empty string. A missing source returns
        // false with a message holding the path.
        Assert.True(a.f_bol_copiarArchivo(Sitio + "\\destino\\m.txt", Sitio + "\\copia", out string error));
        Assert.Equal(("", "m", true), (error, Texto(Sitio + "\\copia\\m.txt"), File.Exists(Sitio + "\\destino\\m.txt")));
        Assert.False(a.f_bol_copiarArchivo(Sitio + "\\nada.txt", Sitio + "\\copia", out error));
        Assert.Equal("No existe el archivo: " + Sitio + "\\nada.txt", error);
    }

    [Fact]
    public void TextoZipYNombres()
    {
        // The parameterless factory is used here only for the plain file helpers.
        IArchivo s = FabricaArchivo.f_obj_obtenerArchivo();
        string log = Sitio + "\\logs\\log.txt";
        Assert.Equal("", s.f_str_crearYalamacenarTxt("log.txt", Sitio + "\\logs", "uno\r\ndos", false));
        // With true the text is appended, so the file holds three lines.
        s.f_str_crearYalamacenarTxt("log.txt", Sitio + "\\logs", "\r\ntres", true);
        // With true the line breaks are returned as Environment.NewLine. Without it, they are
        // dropped, giving "unodostres".
        Assert.Equal("uno" + Environment.NewLine + "dos" + Environment.NewLine + "tres", s.f_str_leerArchivoTxt(log, out string error, true));
        Assert.Equal("unodostres", s.f_str_leerArchivoTxt(log, out error));
        Assert.Null(s.f_str_leerArchivoTxt(Sitio + "\\no.txt", out error));
        Assert.Equal("No existe el archivo: " + Sitio + "\\no.txt", error);
        Assert.Equal("", s.f_str_escribirArchivoUtf8(Sitio + "\\ia\\p.txt", "ñandú"));
        s.f_str_escribirArchivoUtf8(Sitio + "\\ia\\p.txt", " más", true);
        Assert.Equal(("ñandú más", ""), (s.f_str_leerArchivoUtf8(Sitio + "\\ia\\p.txt", out error), error));
        Assert.Equal(12, File.ReadAllBytes(Sitio + "\\ia\\p.txt").Length); // no BOM; ñ, ú, á take two bytes
        // A missing file returns null with a non-empty error.
        Assert.Null(s.f_str_leerArchivoUtf8(Sitio + "\\ia\\q.txt", out error));
        Assert.NotEmpty(error);
        Assert.True(s.f_bol_existeArchivo(log));
        // The second argument names how the text is decoded: base64 text to its bytes, or plain
        // text to its UTF-8 bytes.
        Assert.Equal(B("hola"), s.f_bte_decodificarArchivo(B64("hola"), "base64"));
        Assert.Equal(B("ñ"), s.f_bte_decodificarArchivo("ñ", "utf-8"));

        // With false the file is written and its bytes and path are returned. With true only the
        // bytes come back, the path is empty and no file is created.
        Assert.Equal("", s.f_str_generarArchivo(false, "adj.txt", Sitio + "\\correo\\", B64("adj"), out byte[] bytes, out string ruta));
        Assert.Equal(("adj", "adj"), (Texto(ruta), Encoding.UTF8.GetString(bytes)));
        Assert.Equal("", s.f_str_generarArchivo(true, "bd.txt", Sitio + "\\correo\\", B64("bd"), out bytes, out ruta));
        Assert.Equal(("", false, "bd"), (ruta, File.Exists(Sitio + "\\correo\\bd.txt"), Encoding.UTF8.GetString(bytes)));
        Assert.NotEqual("", s.f_str_generarArchivo(false, "x.txt", Sitio, "%%", out bytes, out ruta));
        Assert.Equal("ok|" + Sitio + "\\gen\\g.txt", s.f_str_generarArchivo(B("1"), "g.txt", Sitio + "\\gen"));
        // Without the overwrite flag an existing file is kept, so g.txt still holds "1" until the
        // call with true.
        s.f_str_generarArchivo(B("2"), "g.txt", Sitio + "\\gen");
        Assert.Equal("1", Texto(Sitio + "\\gen\\g.txt"));
        s.f_str_generarArchivo(B("3"), "g.txt", Sitio + "\\gen", true);
        Assert.Equal("3", Texto(Sitio + "\\gen\\g.txt"));

        byte[] zip;
        // The archive is opened with leaveOpen true and disposed before ToArray, so its contents
        // are finished while the stream can still be read.
        using (var ms = new MemoryStream())
        {
            using (var z = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (var w = new StreamWriter(z.CreateEntry("1.0/cambioversion.sql").Open())) w.Write("select 1");
            zip = ms.ToArray();
        }
        string grupo = Sitio + "\\scripts\\grupo1";
        // The archive is extracted into a folder named after it without its extension, and that
        // folder's path is returned.
        Assert.Equal(grupo, s.f_str_generarYExtraerZIP(zip, "grupo1.zip", Sitio + "\\scripts"));
        Assert.Equal("select 1", Texto(grupo + "\\1.0\\cambioversion.sql"));
        File.WriteAllText(grupo + "\\viejo.sql", "");
        // With false, files already in the target folder survive extraction. With true, the folder
        // is cleared first and viejo.sql disappears.
        s.f_str_generarYExtraerZIP(zip, "grupo1.zip", Sitio + "\\scripts", false);
        Assert.True(File.Exists(grupo + "\\viejo.sql"));
        s.f_str_generarYExtraerZIP(zip, "grupo1.zip", Sitio + "\\scripts", true);
        Assert.False(File.Exists(grupo + "\\viejo.sql"));
        // Bytes that are not a zip let InvalidDataException escape instead of returning a message.
        Assert.Throws<InvalidDataException>(() => s.f_str_generarYExtraerZIP(B("no zip"), "mal.zip", Sitio + "\\scripts"));

        // Setting a file aside renames it with the given prefix and an underscore and returns
        // "ok|" plus the new path. Substring(3) strips that "ok|".
        string aislado = s.f_str_aislarArchivo(log, "ID9");
        Assert.Equal("ok|ID9_log.txt", "ok|" + Path.GetFileName(aislado.Substring(3)));
        Assert.False(File.Exists(log));
        Assert.Equal("log.txt", s.f_str_obtenerNombreOriginalArchivo(aislado.Substring(3), "ID9"));
        // A name without the prefix is returned unchanged, and restoring renames the set-aside
        // file back to log.txt.
        Assert.Equal("otro.txt", s.f_str_obtenerNombreOriginalArchivo("otro.txt", "ID9"));
        Assert.StartsWith("ok|", s.f_str_restaurarNombreArchivo(aislado.Substring(3), "ID9"));
        Assert.True(File.Exists(log));
        Assert.StartsWith("fallo|No existe el archivo", s.f_str_aislarArchivo(Sitio + "\\nada.txt", "ID9"));
    }
}
