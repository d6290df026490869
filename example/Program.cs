using System;
using System.IO;
using capadatos.samm_datos;
using renrevan;

// Starts the library on the SQL Server stand-in: creates the database from samm.sql when it is
// missing, stores a general parameter and reads it back.
public static class Program
{
    public static int Main()
    {
        if (!File.Exists("samm_ejemplo.db"))
        {
            string errores = Idae.f_str_ejecutarComandoSQLConGO(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samm_datos", "samm.sql")));
            if (errores != "") { Console.WriteLine(errores); return 1; }
        }
        Console.WriteLine("version guardada: " + (gen_config.f_str_actualizarValorConfig("versionbd", "C" + Aplication.f_str_version(), 1, "01") == "" ? "si" : "no"));
        Console.WriteLine("versionbd = " + Aplicacion.f_str_parametroGeneral("versionbd", "general", "01"));
        Console.WriteLine("base de datos: " + MiscelaneaBD.f_str_obtenerNombreBD());
        return 0;
    }
}
