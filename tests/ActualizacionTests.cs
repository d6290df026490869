/*
 * Checks the release notes and client versions read from the database, the last released version
 * fetched over HTTP, and the database update that downloads script groups from the licence server.
 * Each test starts a fresh database with a profile-1 user and a profile-2 user. ActualizacionBD
 * builds the update service against the Escucha listener's address, so responses and received
 * requests can be set and inspected inside a using block. Calls made after that block has been
 * disposed meet no listener at all.
 */
using System;
using System.Data;
using System.Linq;
using renrevan.Actualizacion;
using Xunit;

/// <summary>Release information and the database update; the update API is the licence server, which refuses.</summary>
public class ActualizacionTests
{
    /// <summary>
    /// User 1 has profile 1 and user 2 has profile 2. The update tests rely on this to show which
    /// profile may update.
    /// </summary>
    public ActualizacionTests()
    {
        BaseDatos.Nueva();
        BaseDatos.Sql("insert into seg_usuario (eid, id_perfil, usuario) values ('01', 1, 'super'), ('01', 2, 'tecnico')");
    }

    /// <summary>The update for user 1 (super-administrator) or 2 (profile 2); versionbd is stored first when given.</summary>
    private static IActualizacionBD ActualizacionBD(string versionbd = null, int usuario = 1)
    {
        // The version has to be stored before the factory call, since the service's current
        // database version is read back right after it is built.
        if (versionbd != null) BaseDatos.Sql("insert into gen_config (eid, modulo, config, valor) values ('01', 'general', 'versionbd', '" + versionbd + "')");
        // The licence LIC-1 is what the listener later sees in each request's licencia header.
        return FabricaActualizacion.f_obtenerActualizacionBD(usuario, "01", "LIC-1", Escucha.Url, System.IO.Path.GetTempPath());
    }

    [Fact]
    public void NotasYVersiones()
    {
        BaseDatos.Sql("insert into idae_solicitudAcerca (version, versionSamm, cambio) values ('v23.9.0', 'v23', 'Viejo'), ('v24.1.0', 'v24', 'Tablero'), ('v24.2.0', 'v24', 'Firmas'), ('v25.1.0', 'v25', 'Contratos')");
        // The doubled quote stores the serial O'B-2. The lookup below passes it with a single
        // quote and still finds the row.
        BaseDatos.Sql("insert into idae_versionCliente (serial, version) values ('LIC-1', '24.1.3'), ('O''B-2', '23.9.0')");
        IActualizacion a = FabricaActualizacion.f_obtenerActualizacion(1, "01", "LIC-1");
        Assert.Equal(4, a.f_dtt_obtenerSolicitudesAcerca().Rows.Count);
        // The expected rows are those whose versionSamm carries the major number of either bound.
        // 24.1.3 brings both v24 notes, 25.1.0 brings the v25 note, and v23 is left out.
        DataTable notas = a.f_dtt_obtenerSolicitudesAcerca("24.1.3", "25.1.0");
        Assert.Equal(new[] { "24.1.0", "24.2.0", "25.1.0" }, notas.Rows.Cast<DataRow>().Select(r => r["version"].ToString()).OrderBy(v => v));
        // With one version given, only that version's notes.
        Assert.Equal(new[] { "24.1.0", "24.2.0" }, a.f_dtt_obtenerSolicitudesAcerca("24.1.3").Rows.Cast<DataRow>().Select(r => r["version"].ToString()).OrderBy(v => v));
        Assert.Equal("25.1.0", a.f_dtt_obtenerSolicitudesAcerca(null, "25.1.0").Rows.Cast<DataRow>().Single()["version"]);
        Assert.Equal("24.1.3", a.f_dtt_obtenerDetalleVersionCliente("LIC-1").Rows[0]["version"]);
        Assert.Equal("23.9.0", a.f_dtt_obtenerDetalleVersionCliente("O'B-2").Rows[0]["version"]);
        // An unknown serial gives an empty table, not an exception.
        Assert.Equal(0, a.f_dtt_obtenerDetalleVersionCliente("X").Rows.Count);

        using (var srv = new Escucha { Cuerpo = "25.1.0", Tipo = "text/plain" })
        {
            Assert.Equal("25.1.0", a.f_str_utlimaVersionLiberada());
            // The listener records each request, so the test checks that the method was a GET to
            // /version.
            Assert.Equal(("GET", "/version"), (srv.Recibidas[0].metodo, srv.Recibidas[0].ruta));
            srv.Estado = 500;
            // With a 500 reply the method throws. The message starts with the method's name and
            // the ProtocolError status that an HTTP error response produces.
            Assert.StartsWith("f_str_utlimaVersionLiberada : ProtocolError|", Assert.Throws<ApplicationException>(() => a.f_str_utlimaVersionLiberada()).Message);
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task ActualizarBD()
    {
        // A database already at the data layer's version has no script group due; only a super-administrator may update.
        string version = "C" + capadatos.samm_datos.Aplication.f_str_version();
        IActualizacionBD bd = ActualizacionBD(version);
        Assert.Equal(version, bd.m_str_versionBDActual);
        Assert.Equal((ResultadoActualizacionBD.YaActualizada, "BD ya actualizada"), await bd.f_dpl_actualizarBD());
        // Profile 2 is refused even though the database is already current.
        Assert.Equal((ResultadoActualizacionBD.UsuarioNoPermitido, "Usuario no permitido"), await ActualizacionBD(usuario: 2).f_dpl_actualizarBD());
    }

    [Fact]
    public async System.Threading.Tasks.Task DescargaRechazada()
    {
        // A database of version 5 needs both script groups; the server refuses each with its reason.
        using (var srv = new Escucha { Estado = 401, Cuerpo = "{\"descripcion\":\"usuario, token o licencia no permitidos\"}" })
        {
            IActualizacionBD bd = ActualizacionBD("5.5.23.8");
            Assert.Equal("5.5.23.8", bd.m_str_versionBDActual);
            // The server's descripcion is reported for each group and the two reasons are joined
            // with " | ".
            Assert.Equal((ResultadoActualizacionBD.FalloDescargaScrips, "usuario, token o licencia no permitidos | usuario, token o licencia no permitidos"), await bd.f_dpl_actualizarBD());
            // The paths are sorted before comparing, so the order in which the two requests arrive
            // does not matter.
            Assert.Equal(new[] { "/api/lic/obtenerScriptsBD/grupo1", "/api/lic/obtenerScriptsBD/grupo2" }, srv.Recibidas.Select(r => r.ruta).OrderBy(r => r));
            Assert.All(srv.Recibidas, r => Assert.Equal("LIC-1", r.headers["licencia"]));
            // User 2 is refused before any request is sent, so the count of received requests
            // stays at 2.
            Assert.Equal(ResultadoActualizacionBD.UsuarioNoPermitido, (await ActualizacionBD(usuario: 2).f_dpl_actualizarBD()).Item1);
            Assert.Equal(2, srv.Recibidas.Count);
        }
        // No server at all: the connection error is the reason, and the version stays.
        var (resultado, mensaje) = await ActualizacionBD().f_dpl_actualizarBD();
        Assert.Equal(ResultadoActualizacionBD.FalloDescargaScrips, resultado);
        // Matching "onnection" accepts the connection error whether its first letter is upper or
        // lower case.
        Assert.Contains("onnection", mensaje);
        // The failed download leaves the stored version unchanged.
        Assert.Equal("5.5.23.8", ActualizacionBD().m_str_versionBDActual);
    }
}
