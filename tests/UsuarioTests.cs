/*
 * Tests the user service from FabricaUsuario against a new database for each test, seeding rows
 * with raw SQL and reading results back through the service and through the seg_sesionUsuario,
 * seg_usuario and ter_sucursal classes. Most tests call Usuarios first to load five users and a
 * 30-day password expiry for company 01. The JSON and session tests write their own rows instead.
 * Write methods answer with strings shaped as ok|id or fallo|message, and stored passwords are
 * checked against their hash through the shared cripto object.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using Xunit;

/// <summary>Users: login, sessions, roles, administration from JSON, password, permissions, branch filter.</summary>
public class UsuarioTests
{
    // the installation's RSA key, which the cryptography reads on its first use, is the one CriptografiaTests makes
    static readonly ICriptografia cripto = Cripto();
    /// <summary>
    /// Runs once, on the class's first use, and every hash check in the class then goes through the
    /// returned object.
    /// </summary>
    static ICriptografia Cripto() { CriptografiaTests.Clave(); return FabricaCriptografia.f_obj_obtenerCriptografia(); }

    /// <summary>
    /// xUnit builds a new instance for every fact, so each test starts on the database
    /// BaseDatos.Nueva sets up and no rows carry over between tests.
    /// </summary>
    public UsuarioTests() { BaseDatos.Nueva(); }

    /// <summary>Profiles 1 super administrator, 3 technician, 4 coordinator, 5 commercial; users
    /// 1 ana (technician), 2 luis (super, no access), 3 eva (company 02), 4 rosa (client 7), 5 pepe (super, supplier 8), all with password s3cr3t.</summary>
    static void Usuarios()
    {
        // One hash serves all five users, so each logs in with s3cr3t. Ids follow insertion order,
        // from ana 1 to pepe 5, and the tests rely on those ids.
        string h = cripto.f_str_crearHASH("s3cr3t");
        // The caducidadClave row exists only for company 01, so password expiry applies there and
        // not in 02.
        BaseDatos.Sql($@"insert into seg_perfil (perfil, esTecnico, esCoordinador, esComercial) values ('Super', 0, 0, 0), ('Admin', 0, 0, 0), ('Tecnico', 1, 0, 0), ('Coordinador', 0, 1, 0), ('Comercial', 0, 0, 1)
GO
insert into seg_usuario (eid, usuario, nombre, email, clave, id_perfil, active, fechaCambioClave_fh, [id_tercero.cliente], [id_tercero.proveedor]) values
('01', 'ana', 'Ana', 'ana@p.co', '{h}', 3, 1, '2020-01-01', null, null), ('01', 'luis', 'Luis', null, '{h}', 1, 0, null, null, null), ('02', 'eva', 'Eva', null, '{h}', 4, 1, null, null, null),
('01', 'rosa', 'Rosa', 'rosa@cliente.co', '{h}', 5, 1, null, 7, null), ('01', 'pepe', 'Pepe', null, '{h}', 1, 1, null, null, 8)
GO
insert into gen_config (eid, modulo, config, valor) values ('01', 'seguridad', 'caducidadClave', '30')");
    }

    [Fact]
    public void Login()
    {
        Usuarios();
        IUsuario u = FabricaUsuario.f_obtenerUsuario();
        // The token argument comes back unchanged in str_token. bln_cambiarClave is true because
        // ana's last change, 2020-01-01, is far older than the 30 days configured for 01.
        est_VariablesAutenticacion e = u.f_est_validarUsuario("ana", "s3cr3t", "01", "web1", "tok", "movil1");
        // a good login reaches the licence, which the licence server refuses: no session
        Assert.True(e.bln_loginExiste && !e.bln_empresaErronea && e.bln_accesoActivo && e.bln_cambiarClave);
        Assert.Equal((1, 3, "tok"), (e.int_id_usuario, e.int_id_perfil, e.str_token));
        Assert.False(e.bln_licenciaActiva || e.bln_autenticado || e.bln_sesionActiva);
        Assert.Equal((0, false), (e.int_id_sesion, e.bln_maxUsuarios));
        Assert.StartsWith("La licencia no está activa", e.str_mensaje);
        // The empty session table shows that a refused licence writes no session row.
        Assert.Equal(0, seg_sesionUsuario.f_dttseg_sesionUsuarios("", "", "id", "").Rows.Count);

        // The login name matches regardless of case but the password does not, so the user is
        // found, access stays closed and the id is 0.
        e = u.f_est_validarUsuario("ANA", "S3cr3t", "01", "web1");
        Assert.True(e.bln_loginExiste && !e.bln_accesoActivo);
        Assert.Equal((0, "La clave no es correcta"), (e.int_id_usuario, e.str_mensaje));
        // An unknown login sets neither flag, while a known login tried in another company sets
        // bln_empresaErronea.
        e = u.f_est_validarUsuario("nadie", "s3cr3t", "01", "web1");
        Assert.False(e.bln_loginExiste || e.bln_empresaErronea);
        e = u.f_est_validarUsuario("ana", "s3cr3t", "02", "web1");
        Assert.True(e.bln_loginExiste && e.bln_empresaErronea);
        // An inactive user is stopped before the licence check, yet its id 2 still comes back with
        // the inactive message.
        e = u.f_est_validarUsuario("luis", "s3cr3t", "01", "web1");
        Assert.False(e.bln_accesoActivo || e.bln_licenciaActiva);
        Assert.Equal((2, "El acceso del usuario no está activo"), (e.int_id_usuario, e.str_mensaje));
        // The lookup maps a login to its id and yields 0 when no row matches.
        Assert.Equal(4, u.f_int_obtenerID("rosa"));
        Assert.Equal(0, u.f_int_obtenerID("nadie"));
    }

    [Fact]
    public void RolesPorPerfilYTerceros()
    {
        Usuarios();
        IUsuario u = FabricaUsuario.f_obtenerUsuario();
        // b turns each answer into 1 or 0, so each user yields one four-character string in the
        // order super, technician, coordinator, commercial.
        Func<bool, string> b = x => x ? "1" : "0";
        // super administrator, technician, coordinator, commercial, for users 1 to 5 and one that does not exist
        Assert.Equal(new[] { "0100", "1000", "0010", "0001", "1000", "0000" },
            new[] { 1, 2, 3, 4, 5, 99 }.Select(i => b(u.f_bol_esSuperadministrador(i)) + b(u.f_bol_esTecnico(i)) + b(u.f_bol_esCoordinador(i)) + b(u.f_bol_esComercial(i))));
        // Client 7 is returned only for rosa in her own company 01. Another company, or a user
        // without a client, gives 0, and the supplier lookup behaves the same way with pepe's 8.
        Assert.Equal((7, 0, 0), (u.f_int_terceroClienteAutenticado(4, "01"), u.f_int_terceroClienteAutenticado(4, "02"), u.f_int_terceroClienteAutenticado(1, "01")));
        Assert.Equal((8, 0), (u.f_int_terceroProveedorAutenticado(5, "01"), u.f_int_terceroProveedorAutenticado(4, "01")));
    }

    [Fact]
    public void SesionesCerradas()
    {
        // hace formats the time m minutes ago for the SQL literal, so each session's age is set
        // relative to now.
        Func<int, string> hace = m => DateTime.Now.AddMinutes(-m).ToString("yyyy-MM-dd HH:mm:ss");
        // Rows get ids 1 to 7 in order. Row 5 is already closed, and rows 6 and 7 are one minute
        // old.
        BaseDatos.Sql($@"insert into seg_sesionUsuario (eid, id_usuario, sesion, fechaInicio_fh, active) values
('01', 1, 'a', '{hace(5)}', 1), ('01', 2, 'b', '{hace(120)}', 1), ('02', 3, 'c', '{hace(180)}', 1), ('02', 3, 'c2', '{hace(200)}', 1), ('01', 1, 'd', '{hace(300)}', 0), ('01', 4, 'e', '{hace(1)}', 1), ('02', 3, 'f', '{hace(1)}', 1)");
        // abiertas lists the ids of active sessions in id order, joined by commas.
        Func<string> abiertas = () => string.Join(",", seg_sesionUsuario.f_dttseg_sesionUsuarios("active = 1", "id", "id", "").Rows.Cast<DataRow>().Select(r => r["id"]));
        IUsuario u = FabricaUsuario.f_obtenerUsuario();
        // User 1's open session value comes back only when both company arguments are 01. With 02
        // as the third argument, or for user 2, who has no session in 02, the answer is empty.
        Assert.Equal(("a", "", ""), (u.f_str_usuarioYaEstaLogeado(1, "01", "01", "sesion"), u.f_str_usuarioYaEstaLogeado(1, "01", "02", "sesion"), u.f_str_usuarioYaEstaLogeado(2, "02", "02", "sesion")));

        u.s_cerrarsesionBD(1, 2, "licencia");   // not a session of user 2
        // All six active rows are still open, so a session and user that don't match close
        // nothing.
        Assert.Equal("1,2,3,4,6,7", abiertas());
        u.s_cerrarsesionBD(1, 1, "licencia");
        Assert.Equal("", u.f_str_usuarioYaEstaLogeado(1, "01", "01", "sesion"));
        // Closing also stamps fechaFin_fh on row 1.
        Assert.NotEqual(DateTime.MinValue, new seg_sesionUsuario(1, 1).a_dat_fechaFin_fh);

        // expired after 60 minutes, in every company: two users, 120 + 180 + 200 minutes added
        int usuarios = 1, minutos = 10;
        u.s_cerrasesiones("60", ref usuarios, ref minutos);
        // Rows 2, 3 and 4 close whatever their company, while the one-minute-old rows 6 and 7 stay
        // open.
        Assert.Equal("6,7", abiertas());
        // The ref values are added to, not overwritten, starting from 1 and 10.
        Assert.Equal(3, usuarios);
        // The upper bound leaves room for the clock to move between inserting the rows and closing
        // them.
        Assert.InRange(minutos, 510, 513);

        // Only row 6, the open session of company 01, closes. Row 7 of company 02 stays open, and
        // 9 is recorded as the modifying user.
        u.s_cerrarSesionesHuerfanas("01", 9);
        Assert.Equal("7", abiertas());
        Assert.Equal(9, Convert.ToInt32(seg_sesionUsuario.f_dttseg_sesionUsuarios("id = 6", "", "id_usuarioModifico", "").Rows[0][0]));
    }

    [Fact]
    public void UsuariosDesdeJSON()
    {
        // The instance acts as user 1 in company 01 with uid lic-01, and that uid is written into
        // the rows it saves, as the read-back below shows.
        IUsuario u = FabricaUsuario.f_obtenerUsuario(1, "01", "lic-01");
        // The out parameter carries the inserted row, whose id is the number after ok|.
        string r = u.f_str_agregarUsuario(JObject.Parse("{\"usuario\": \"marta\", \"nombre\": \"Marta\", \"clave\": \"m1\", \"id_perfil\": 1, \"active\": true}"), out seg_usuario nuevo);
        Assert.Equal("ok|" + nuevo.a_int_id, r);
        Assert.True(cripto.f_bol_esIgualTextoHASH("m1", nuevo.a_str_clave));   // kept as its hash
        Assert.Equal((1, 0), (u.f_int_numerodeSuperAdministradores("01"), u.f_int_numerodeSuperAdministradores("02")));   // in the licence's key
        // The duplicate check ignores case within a company, while the same login is accepted by
        // an instance for company 02.
        Assert.Equal("fallo|El usuario MARTA ya existe", u.f_str_agregarUsuario(JObject.Parse("{\"usuario\": \"MARTA\"}"), out _));
        Assert.StartsWith("ok|", FabricaUsuario.f_obtenerUsuario(1, "02", "lic-02").f_str_agregarUsuario(JObject.Parse("{\"usuario\": \"marta\"}"), out _));
        // A login made only of a space is refused, and the message names the usuario field.
        r = u.f_str_agregarUsuario(JObject.Parse("{\"usuario\": \" \", \"nombre\": \"Sin login\"}"), out _);
        Assert.StartsWith("fallo|", r);
        Assert.Contains("usuario", r);

        // an update without password keeps it; leaving the super administrator's profile takes the user out of the key
        Assert.Equal("ok|" + nuevo.a_int_id, u.f_str_actualizarUsuario(JObject.Parse("{\"id\": " + nuevo.a_int_id + ", \"nombre\": \"Marta P\", \"email\": \"m@p.co\", \"id_perfil\": 3}"), out seg_usuario act));
        Assert.Equal(0, u.f_int_numerodeSuperAdministradores("01"));
        // Reading the row back shows the new name and email, and the stored hash still matches m1.
        DataRow fila = u.f_str_obtener_usuarios("usuario = 'marta'", "id, nombre, email, clave, uid").Rows.Cast<DataRow>().Single();
        Assert.Equal(("Marta P", "m@p.co", "lic-01"), (fila["nombre"], fila["email"], fila["uid"]));
        Assert.True(cripto.f_bol_esIgualTextoHASH("m1", fila["clave"].ToString()));
        // An update needs an existing id, and an empty login is refused as on insert.
        Assert.Equal("fallo|El usuario no existe", u.f_str_actualizarUsuario(JObject.Parse("{\"id\": 99, \"nombre\": \"X\"}"), out _));
        Assert.StartsWith("fallo|", u.f_str_actualizarUsuario(JObject.Parse("{\"id\": " + nuevo.a_int_id + ", \"usuario\": \"\"}"), out _));

        // The address is validated before any sending, so a malformed one returns fallo with the
        // address in the message.
        Assert.Equal("fallo|El correo marta@ no es válido", u.f_str_enviarCorreoUsuario("marta", "marta@"));
        string bd = System.IO.Path.GetTempFileName();
        // 3 × 1048576 / 2 = 1572864 bytes, which is 1.5 MB of 1048576 bytes each and prints as
        // 1.50 MB. A path that does not exist gives 0.00 MB rather than an exception.
        System.IO.File.WriteAllBytes(bd, new byte[3 * 1048576 / 2]);
        Assert.Equal(("1.50 MB", "0.00 MB"), (u.f_str_tamanioDB(bd).Result, u.f_str_tamanioDB(bd + ".no").Result));
        System.IO.File.Delete(bd);
    }

    [Fact]
    public void CambioDeClave()
    {
        Usuarios();
        IUsuario u = FabricaUsuario.f_obtenerUsuario(1, "01", "lic");
        // Checks run in this order: current password, then new against confirmation, then a
        // non-empty new password. A change that succeeds answers ok with the user id.
        Assert.Equal("fallo|La clave actual no es correcta", u.f_str_cambiarClave(1, "mala", "n1", "n1"));
        Assert.Equal("fallo|La clave nueva y su confirmación no coinciden", u.f_str_cambiarClave(1, "s3cr3t", "n1", "n2"));
        Assert.Equal("fallo|La clave nueva es requerida", u.f_str_cambiarClave(1, "s3cr3t", "", ""));
        Assert.Equal("ok|1", u.f_str_cambiarClave(1, "s3cr3t", "n1", "n1"));
        // Rereading ana's row lets the assertions see the stored hash and change date.
        seg_usuario ana = new seg_usuario(1, 1);
        Assert.True(cripto.f_bol_esIgualTextoHASH("n1", ana.a_str_clave));
        // 30 days in company 01, never expires in 02
        Assert.Equal((false, true, false), (u.f_bol_cambiarClave(ana.a_dat_fechaCambioClave_fh, "01"), u.f_bol_cambiarClave(DateTime.Now.AddDays(-31), "01"), u.f_bol_cambiarClave(DateTime.Now.AddDays(-31), "02")));

        // encrypted as the login page does: challenge\user\password, RSA with the public key
        var publica = new RSAParameters { Exponent = CriptografiaTests.Bytes(cripto.f_str_getRSA(enu_RSA.E)), Modulus = CriptografiaTests.Bytes(cripto.f_str_getRSA(enu_RSA.M)) };
        Func<string, string> cifrar = c =>
        {
            // false selects PKCS#1 v1.5 padding, and the cipher bytes travel as hex, with login
            // and password Base64-encoded inside the message.
            using (var rsa = new RSACryptoServiceProvider()) { rsa.ImportParameters(publica); return CriptografiaTests.Hex(rsa.Encrypt(Encoding.ASCII.GetBytes("reto\\" + Convert.ToBase64String(Encoding.ASCII.GetBytes("ana")) + "\\" + Convert.ToBase64String(Encoding.ASCII.GetBytes(c))), false)); }
        };
        // With true, every password argument is decrypted first, and the current one is now n1
        // from the plain change above.
        Assert.Equal("ok|1", u.f_str_cambiarClave(1, cifrar("n1"), cifrar("n2"), cifrar("n2"), true));
        Assert.True(cripto.f_bol_esIgualTextoHASH("n2", new seg_usuario(1, 1).a_str_clave));
        // A current password that is not a valid ciphertext fails authentication rather than being
        // compared as text.
        Assert.StartsWith("fallo|Falla en la autenticación", u.f_str_cambiarClave(1, "XYZW", cifrar("n3"), cifrar("n3"), true));
    }

    [Fact]
    public void PermisosYMenusXAplicacion()
    {
        Usuarios();
        // Profile 3 links permissions 1 and 3 actively, permission 2 through an inactive link, and
        // permission 4, which is itself inactive.
        BaseDatos.Sql(@"insert into seg_permiso (permiso, permiso_codigo, aplicacion, active) values ('Ver OT', 'ot.ver', 'MVC', 1), ('Crear OT', 'ot.crear', 'MVC', 1), ('Ver API', 'api.ver', 'SAMMAPI', 1), ('Viejo', 'viejo', 'MVC', 0)
GO
insert into seg_perfil_permiso (id_perfil, id_permiso, active) values (3, 1, 1), (3, 3, 1), (3, 2, 0), (3, 4, 1)
GO
insert into seg_menu (menu, url, orden, id_permiso) values ('Crear', '/ot/crear', 2, 2), ('Ordenes', '/ot', 1, 1), ('API', '/api', 3, 3)");
        IUsuario ana = FabricaUsuario.f_obtenerUsuario(1, "01", "lic"), pepe = FabricaUsuario.f_obtenerUsuario(5, "01", "lic");
        // ot.crear drops out through its inactive link and viejo through its inactive permission,
        // and api.ver appears only under SAMMAPI.
        Assert.Equal(new[] { "ot.ver" }, ana.f_jar_obtenerPermisosXAplicacion(enu_aplicacion.MVC).Select(t => (string)t));
        Assert.Equal(new[] { "api.ver" }, ana.f_jar_obtenerPermisosXAplicacion(enu_aplicacion.SAMMAPI).Select(t => (string)t));
        // A permission held under another application does not count, so api.ver under MVC is
        // false.
        Assert.Equal((true, false, false), (ana.f_bool_tienePermisoXCodigoAplicacion("ot.ver", enu_aplicacion.MVC), ana.f_bool_tienePermisoXCodigoAplicacion("ot.crear", enu_aplicacion.MVC), ana.f_bool_tienePermisoXCodigoAplicacion("api.ver", enu_aplicacion.MVC)));
        // The returned order, ot.crear before ot.ver, differs from their id order.
        Assert.Equal(new[] { "ot.crear", "ot.ver" }, pepe.f_jar_obtenerPermisosXAplicacion(enu_aplicacion.MVC).Select(t => (string)t));   // the super administrator holds all
        // Menus come only from MVC permissions, so the API menu is missing for ana, who holds
        // permission 3, and for pepe. pepe's two menus follow orden 1, then 2.
        Assert.Equal(new[] { "Ordenes" }, ana.f_dtt_obtenerMenusMVC().Rows.Cast<DataRow>().Select(r => r["menu"].ToString()));
        Assert.Equal(new[] { "Ordenes", "Crear" }, pepe.f_dtt_obtenerMenusMVC().Rows.Cast<DataRow>().Select(r => r["menu"].ToString()));
    }

    [Fact]
    public void FiltroSucursalDeUnCliente()
    {
        Usuarios();
        // Norte and Sur belong to client 7 in 01, Otra to client 8, and Lejos to client 7 in
        // company 02.
        BaseDatos.Sql("insert into ter_sucursal (eid, sucursal, id_tercero) values ('01', 'Norte', 7), ('01', 'Sur', 7), ('01', 'Otra', 8), ('02', 'Lejos', 7)");
        IUsuario rosa = FabricaUsuario.f_obtenerUsuario(4, "01", "lic");
        JObject datos = rosa.f_job_ObtenerDatosSolicitanteAutenticado();
        Assert.Equal(("Rosa", "rosa@cliente.co", 7), ((string)datos["nombre"], (string)datos["email"], (int)datos["id_tercero"]));
        // sucursales runs the returned filter as the where clause and lists branch names in id
        // order.
        Func<string, string> sucursales = f => string.Join(",", ter_sucursal.f_dttter_sucursales(f, "id", "sucursal", "").Rows.Cast<DataRow>().Select(r => r["sucursal"]));
        // With true, user 4 and client 7, the filter keeps that client's branches in 01. With
        // false and client 0 it keeps every branch of 01, and Lejos of 02 never appears.
        Assert.Equal("Norte,Sur", sucursales(rosa.f_str_filtroSucursal("id", true, 4, "01", (int)datos["id_tercero"])));
        Assert.Equal("Norte,Sur,Otra", sucursales(rosa.f_str_filtroSucursal("id", false, 1, "01", 0)));
    }
}
