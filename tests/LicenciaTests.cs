/*
 * Tests the licence object from FabricaLicencia against a freshly created database. They cover
 * configuration values saved and read back, the JSON licence summary, and the stamping of earlier
 * values with the serial. They also cover the super-administrator key encrypted with the serial,
 * user checks against a saved maximum, company listing, and what every server-dependent call
 * returns when no licence server answers. xUnit builds a new instance per test, so each test gets
 * its own object, an empty database and an RSA key in place before it starts.
 */
using System;
using System.Linq;
using renrevan;
using Xunit;

public class LicenciaTests
{
    /// <summary>
    /// Field initialisers run before the constructor body, so this object is obtained before
    /// BaseDatos.Nueva resets the database.
    /// </summary>
    ILicencia lic = FabricaLicencia.f_obj_obtenerLicencia();

    /// <summary>A fresh database, and the installation's RSA key that Criptografia reads (made when missing).</summary>
    public LicenciaTests()
    {
        BaseDatos.Nueva();
        CriptografiaTests.Clave();
    }

    string Valor(enu_claveConfiguracion clave) => lic.f_str_obtenerValorConfiguracion(clave);
    /// <summary>
    /// Every save in these tests passes 3 as the last argument and requires a result starting with
    /// ok|.
    /// </summary>
    void Guardar(enu_claveConfiguracion clave, string valor) => Assert.StartsWith("ok|", lic.f_str_guardarValorConfiguracion(clave, valor, 3));
    /// <summary>
    /// Flattens each row to config=valor, where config is the number of the enum member, in the
    /// order the table returns the rows.
    /// </summary>
    string[] Configs(string licencia) => lic.f_dtt_obtenerParametrosLicenciaXLicencia(licencia).Rows.Cast<System.Data.DataRow>().Select(r => r["config"] + "=" + r["valor"]).ToArray();

    [Fact]
    public void ValoresYDatosDeLaLicencia()
    {
        // Before anything is saved, a key reads as empty and the summary carries an empty serial.
        Assert.Equal("", Valor(enu_claveConfiguracion.nit));
        Assert.Equal("{\"licencia\":\"\"}", lic.f_str_obtenerLicencia(true));
        // With no serial stored there is nothing to stamp with, so the call fails.
        Assert.StartsWith("fallo|", lic.f_bol_actualizarvalorlicencia());
        string nit = lic.f_str_guardarValorConfiguracion(enu_claveConfiguracion.nit, "900123", 3);
        Guardar(enu_claveConfiguracion.licencia, "SAMM-1");
        // Saving an existing key again returns the same text as the first save of it, and the read
        // below sees the new value.
        Assert.Equal(nit, lic.f_str_guardarValorConfiguracion(enu_claveConfiguracion.nit, "900124", 3));
        Guardar(enu_claveConfiguracion.maximoUsuarios, "5");
        Assert.Equal("900124", Valor(enu_claveConfiguracion.nit));
        // false adds the nit next to the serial; true returns the serial alone.
        Assert.Equal("{\"licencia\":\"SAMM-1\",\"nit\":\"900124\"}", lic.f_str_obtenerLicencia(false));
        Assert.Equal("{\"licencia\":\"SAMM-1\"}", lic.f_str_obtenerLicencia(true));

        // Stored under the member's number; values saved before the serial carry no licence until stamped.
        Assert.Equal(new[] { "3=5" }, Configs("SAMM-1"));
        // ok|2 counts the nit and the serial, the two values saved before the serial existed. Run
        // again, it finds nothing left to stamp and returns ok|0.
        Assert.Equal("ok|2", lic.f_bol_actualizarvalorlicencia());
        Assert.Equal(new[] { "1=900124", "15=SAMM-1", "3=5" }, Configs("SAMM-1"));
        Assert.Equal("ok|0", lic.f_bol_actualizarvalorlicencia());
        // The rows are selected by licence, so another serial sees none of them.
        Assert.Empty(Configs("SAMM-2"));
    }

    [Fact]
    public void ClaveDeSuperAdministradores()
    {
        // Users 1 and 2, of companies 01 and 02; the decrypted key below names them as id|eid.
        BaseDatos.Sql("insert into seg_usuario (eid) values ('01')\nGO\ninsert into seg_usuario (eid) values ('02')");
        Guardar(enu_claveConfiguracion.licencia, "SAMM-1");
        // With no key stored, nobody counts as a super administrator.
        Assert.False(lic.f_bol_usuarioEsSuperAdministrador(1, "01"));
        Assert.StartsWith("ok|", lic.f_str_actualizarKeySuperAdministrador(1, 1, 2, false, 9));
        // The result is ok| followed by the key; Substring(3) strips that prefix.
        string clave = lic.f_str_actualizarKeySuperAdministrador(2, 1, 2, false, 9).Substring(3);
        Assert.Equal(clave, Valor(enu_claveConfiguracion.superadministradores));
        Assert.Equal("1|01,2|02", FabricaCriptografia.f_obj_obtenerCriptografia().f_str_decriptar(clave, "SAMM-1"));
        Assert.True(lic.f_bol_usuarioEsSuperAdministrador(1, "01") && lic.f_bol_usuarioEsSuperAdministrador(2, "02"));
        // Membership checks the id and company together, so user 1 with company 02 is refused.
        Assert.False(lic.f_bol_usuarioEsSuperAdministrador(1, "02"));

        // With these arguments the stored key comes back unchanged.
        Assert.Equal("ok|" + clave, lic.f_str_actualizarKeySuperAdministrador(2, 3, 2, false, 9));
        // These two calls, with other argument combinations, take users 2 and 1 back out of the
        // key.
        lic.f_str_actualizarKeySuperAdministrador(2, 2, 1, false, 9);
        Assert.False(lic.f_bol_usuarioEsSuperAdministrador(2, "02"));
        lic.f_str_actualizarKeySuperAdministrador(1, 1, 1, true, 9);
        Assert.False(lic.f_bol_usuarioEsSuperAdministrador(1, "01"));
        // An unknown user id is rejected with its number in the message.
        Assert.Equal("fallo|No existe el usuario 7", lic.f_str_actualizarKeySuperAdministrador(7, 1, 2, false, 9));

        // The key is bound to the licence: under another serial nobody is in it.
        lic.f_str_actualizarKeySuperAdministrador(1, 1, 2, false, 9);
        Guardar(enu_claveConfiguracion.licencia, "SAMM-2");
        Assert.False(lic.f_bol_usuarioEsSuperAdministrador(1, "01"));
    }

    [Fact]
    public void UsuariosActivosPorLicenciaYEmpresas()
    {
        // Users 1, 3 and 4 are active (companies 01, 02 and 01) and user 2 is inactive. Of the
        // companies, Beta has no application, Alfa and Gamma have different ones, and Delta is
        // inactive.
        BaseDatos.Sql(string.Join("\nGO\n", "insert into seg_usuario (eid) values ('01')", "insert into seg_usuario (eid, active) values ('01', 0)",
            "insert into seg_usuario (eid) values ('02')", "insert into seg_usuario (eid) values ('01')",
            "insert into gen_empresa (eid, empresa) values ('02', 'Beta')", "insert into gen_empresa (eid, empresa, aplicacion) values ('01', 'Alfa', 'SAMMWEB')",
            "insert into gen_empresa (eid, empresa, aplicacion) values ('03', 'Gamma', 'APPSAMM')", "insert into gen_empresa (eid, empresa, active) values ('04', 'Delta', 0)"));
        Assert.True(lic.f_bol_usuarioEstaActivoPorLicencia(1, enu_usuarioLicencia.estado, "01"));
        // With no maximum saved, the count check fails even for an active user.
        Assert.False(lic.f_bol_usuarioEstaActivoPorLicencia(1, enu_usuarioLicencia.cantidad, "01"));
        Guardar(enu_claveConfiguracion.maximoUsuarios, "2");
        Func<int, string, bool> cantidad = (u, e) => lic.f_bol_usuarioEstaActivoPorLicencia(u, enu_usuarioLicencia.cantidad, e);
        // With a limit of 2 and three active users (1, 3 and 4), users 1 and 3 pass and user 4
        // fails; inactive user 2 fails as well.
        Assert.Equal(new[] { true, false, true, false }, new[] { cantidad(1, "01"), cantidad(2, "01"), cantidad(3, "02"), cantidad(4, "01") });
        // The state check ignores the limit: user 4 passes, user 2 fails for being inactive, and
        // user 3 fails when asked about company 01, which isn't its own.
        Assert.True(lic.f_bol_usuarioEstaActivoPorLicencia(4, enu_usuarioLicencia.estado, "01"));
        Assert.False(lic.f_bol_usuarioEstaActivoPorLicencia(2, enu_usuarioLicencia.estado, "01"));
        Assert.False(lic.f_bol_usuarioEstaActivoPorLicencia(3, enu_usuarioLicencia.estado, "01"));

        // Alfa's application matches and Beta has none, so both are listed in eid order although
        // Beta was inserted first. Gamma's application differs and Delta is inactive.
        Assert.Equal(new[] { "01 Alfa", "02 Beta" }, lic.f_dtt_obtenerEmpresas("SAMMWEB").Rows.Cast<System.Data.DataRow>().Select(r => r["eid"] + " " + r["empresa"]));
    }

    [Fact]
    public async System.Threading.Tasks.Task LaValidezLaDecideElServidorDeLicencias()
    {
        // A serial, an expiry five years ahead and a validated copy would make the local data look
        // valid, yet each check below still fails with the no-connection message.
        Guardar(enu_claveConfiguracion.licencia, "SAMM-1");
        Guardar(enu_claveConfiguracion.fechaExpiracion, DateTime.Today.AddYears(5).ToString("yyyy-MM-dd"));
        Guardar(enu_claveConfiguracion.copiaValidada, "1");
        const string sinConexion = "No es posible conectar con el servidor de licencias.";
        string error = "";
        Assert.False(lic.f_bol_esvalidaLicencia(1, ref error));
        Assert.Equal(sinConexion, error);
        Assert.False(lic.f_bln_licenciaApp());
        Assert.False(lic.f_bol_esLicenciaActiva("SAMM-1"));
        // A failed activation leaves the stored serial untouched.
        Assert.Equal("fallo|" + sinConexion, lic.f_str_activarLicencia("SAMM-1", "SAMM-2", "swl"));
        Assert.Equal("SAMM-1", Valor(enu_claveConfiguracion.licencia));
        // With no server, this returns an empty string rather than throwing.
        Assert.Equal("", await lic.f_str_obtenerSwlSerial("SAMM-1"));
    }
}
