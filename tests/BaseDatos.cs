using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using capadatos.samm_datos;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh stand-in database built from samm.sql, for each test that asks for one.</summary>
public static class BaseDatos
{
    private static bool creada;

    // Under Mono, System.Web's HttpUtility.HtmlDecode (HtmlSanitizerHelper) puts the web
    // configuration system in place of the application's, which then finds no App.config outside a
    // web site: the tests put the application's back.
    private static readonly FieldInfo sistema = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);

    public static void Configuracion()
    {
        object actual = sistema?.GetValue(null);
        if (actual != null && actual.GetType().Name != "ClientConfigurationSystem")
            sistema.SetValue(null, Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
    }

    /// <summary>The application's settings, where a test changes one and puts it back: Mono builds AppSettings
    /// afresh on each read from the cached configuration of its client configuration system.</summary>
    public static KeyValueConfigurationCollection Ajustes()
    {
        Configuracion();
        object actual = sistema.GetValue(null);
        return ((AppSettingsSection)((Configuration)actual.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(actual)).GetSection("appSettings")).Settings;
    }

    public static void Nueva()
    {
        Configuracion();
        if (!creada)
        {
            File.Delete("samm_pruebas.db");
            string errores = Idae.f_str_ejecutarComandoSQLConGO(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samm_datos", "samm.sql")));
            Assert.Equal("", errores);
            File.Copy("samm_pruebas.db", "samm_vacia.db", true);
            creada = true;
        }
        File.Copy("samm_vacia.db", "samm_pruebas.db", true);
    }

    /// <summary>Runs SQL of the test's own, to set up rows.</summary>
    public static void Sql(string sql)
    {
        Configuracion();
        Assert.Equal("", Idae.f_str_ejecutarComandoSQLConGO(sql));
    }

    /// <summary>The rows of a table (by id) that match filtro, each "value|value", separated by ";".</summary>
    public static string Fila(string tabla, string filtro, string campos)
    {
        return Tabla(tablaBase.f_dtt_consultar(tabla, filtro, "id", campos, ""));
    }

    public static string Tabla(DataTable t)
    {
        return string.Join(";", t.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
    }
}
