/*
 * Checks resource texts read from the App_GlobalResources assembly and the overrides saved through
 * Recursos, stored as gen_config rows keyed 'recurso:file|key'. Reads go through Aplicacion's
 * helpers and a ResourceManagerRecursos. A saved override wins over the file text, and
 * deactivating its row brings the file text back. Other facts cover application values from
 * configuration and gen_config, and a migration preview over the assembly's own bytes.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using capadatos.samm_datos;
using renrevan;
using renrevan.Modelos.Utilitario;
using renrevan.Utilitario.Recursos;
using Xunit;

/// <summary>Resource texts from the App_GlobalResources of tests/App_GlobalResources, and their overrides in gen_config.</summary>
public class RecursosTests
{
    /// <summary>
    /// xUnit creates an instance per Fact, so Nueva runs before each test.
    /// </summary>
    public RecursosTests() { BaseDatos.Nueva(); }

    [Fact]
    public void TextosDeRecurso()
    {
        Assert.Equal(new[] { "multiempresa", "telefono" }, Aplicacion.f_lst_obtenerTextosRecursoXArchivo("res_nombreColumna").Select(r => r.m_str_key).OrderBy(k => k));
        Assert.Equal("Teléfono", Aplicacion.f_ien_obtenerTextosRecursoXArchivo("res_nombreColumna").Single(r => r.m_str_key == "telefono").m_str_valor);
        Assert.Equal("Teléfono", Aplicacion.f_str_textoRecurso("res_nombreColumna", "telefono"));
        // A key missing from the file yields the file name without its 'res_' prefix, a dot and
        // the key: res_nombreColumna and fax give nombreColumna.fax.
        Assert.Equal("nombreColumna.fax", Aplicacion.f_str_textoRecurso("res_nombreColumna", "fax"));
        Assert.Equal("", Aplicacion.f_str_textoRecursoImagen("res_nombreColumna", "logo"));
    }

    [Fact]
    public void TextosDeGrilla()
    {
        Assert.Equal("Nombre", Aplicacion.f_str_textoRecursoGrilla("nombre", "ter_tercero"));
        Assert.Equal("Código", Aplicacion.f_str_textoRecursoGrilla("ter_tercero_codigo", "ter_tercero"));
        Assert.Equal("Equipo del documento", Aplicacion.f_str_textoRecursoGrilla("id_catalogo_equipo", "doc_documento.ot"));
        Assert.Equal("Multiempresa", Aplicacion.f_str_textoRecursoGrilla("multiempresa", "ter_tercero", false));
        Assert.Equal("Teléfono", Aplicacion.f_str_textoRecursoGrilla("telefono", "ter_tercero"));
        // Unlike f_str_textoRecurso, the grid lookup returns null for an unknown column instead of
        // a built text.
        Assert.Null(Aplicacion.f_str_textoRecursoGrilla("fax", "ter_tercero"));
    }

    [Fact]
    public void ValoresDeAplicacion()
    {
        Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", Aplicacion.f_str_obtenerVersionRenrevan());
        Assert.Equal("soporte@pruebas.co", Aplicacion.f_str_correoSoporte());
        // Without a tiempo_sesion row for company 01, FormatException escapes; after the insert
        // the value reads 20.
        Assert.Throws<FormatException>(() => Aplicacion.f_int_obtenerTiempoSesion("01"));
        BaseDatos.Sql("insert into gen_config (eid, modulo, config, valor) values ('01', 'seguridad', 'tiempo_sesion', '20')");
        Assert.Equal(20, Aplicacion.f_int_obtenerTiempoSesion("01"));
    }

    [Fact]
    public void RecursoGuardadoGanaYAlQuitarloVuelveElTexto()
    {
        var t_rsm = new ResourceManagerRecursos("Resources.res_nombreColumna", Assembly.Load("App_GlobalResources"));
        Assert.Equal(new[] { "res_campoGrilla", "res_controles", "res_etiquetas", "res_mensajes", "res_nombreColumna", "res_tituloPagina" }, Recursos.f_lst_obtenerArchivosRecursos());
        Recursos.s_guardarTextoRecurso("res_nombreColumna", "telefono", "Celular", "uid", 1);
        // fax is not in the resource file, so saving it adds a new key.
        Recursos.s_guardarTextoRecurso("res_nombreColumna", "fax", "Fax", "uid", 1);
        Assert.Equal("Celular", t_rsm.GetString("telefono"));
        Assert.Equal("Fax", Recursos.f_lst_obtenerTextosRecursoXArchivo("res_nombreColumna").Single(r => r.m_str_key == "fax").m_str_valor);
        var t_todos = Recursos.f_obj_obtenerTodosLosTextosRecursos();
        Assert.Equal(6, t_todos.m_int_cantidadArchivos);
        // The combined list starts with the two saved keys, fax then telefono, ahead of the file's
        // codigo.
        Assert.Equal(new[] { "fax", "telefono", "codigo" }, t_todos.m_lst_recursos.Take(3).Select(r => r.m_str_key));

        Recursos.s_guardarTextoRecurso("res_nombreColumna", "telefono", "Móvil", "uid", 1);
        Assert.Equal("Móvil", t_rsm.GetString("telefono"));
        // Deactivates the override saved for telefono; a save of another key comes before the read
        // that expects the file text again.
        BaseDatos.Sql("update gen_config set active = 0 where config = 'recurso:res_nombreColumna|telefono'");
        Recursos.s_guardarTextoRecurso("res_campoGrilla", "nombre", "Razón social", "uid", 1);
        Assert.Equal("Teléfono", t_rsm.GetString("telefono"));
        Assert.Equal("nombreColumna.pais", t_rsm.GetString("pais"));
        // Two saves of telefono left a single row, stored under eid 01.
        Assert.Equal("01", gen_config.f_dttgen_configes("config = 'recurso:res_nombreColumna|telefono'", "", "eid", "").Rows.Cast<DataRow>().Single()["eid"]);
        // A blank key and, below, a value of 1001 characters are both rejected with
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => Recursos.s_guardarTextoRecurso("res_nombreColumna", " ", "x", "uid", 1));
        Assert.Throws<ArgumentException>(() => Recursos.s_guardarTextoRecurso("res_nombreColumna", "fax", new string('x', 1001), "uid", 1));
    }

    [Fact]
    public void MigracionLeeElDllSinDejarloCargado()
    {
        // The preview method is found by reflection from the type name and takes the bytes, the
        // extension and the file name.
        var t_mtd = typeof(Recursos).Assembly.GetType("renrevan.Utilitario.Recursos.MigracionRecursos").GetMethod("f_obj_previsualizar", new[] { typeof(byte[]), typeof(string), typeof(string) });
        int Cargados() => AppDomain.CurrentDomain.GetAssemblies().Count(a => a.GetName().Name == "App_GlobalResources");
        byte[] t_byt_dll = File.ReadAllBytes(Assembly.Load("App_GlobalResources").Location);
        int t_int_cargados = Cargados();
        var t_res = (ResultadoMigracionRecursos)t_mtd.Invoke(null, new object[] { t_byt_dll, ".dll", "App_GlobalResources.dll" });
        // Previewing the assembly against its own texts finds nothing new or changed, only equal
        // values.
        Assert.Equal(("App_GlobalResources", 0, 0), (t_res.m_str_nombreArchivo, t_res.m_int_cantidadValoresNuevos, t_res.m_int_cantidadValoresActualizados));
        Assert.True(t_res.m_int_cantidadValoresIguales > 0);
        // The count of loaded App_GlobalResources assemblies is unchanged, so the preview leaves
        // no extra copy loaded in this AppDomain.
        Assert.Equal(t_int_cargados, Cargados());
    }
}
