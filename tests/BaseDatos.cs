using System;
using System.IO;
using capadatos.samm_datos;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh stand-in database built from samm.sql, for each test that asks for one.</summary>
public static class BaseDatos
{
    private static bool creada;

    public static void Nueva()
    {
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
        Assert.Equal("", Idae.f_str_ejecutarComandoSQLConGO(sql));
    }
}
