/*
 * Checks several small catalogue services of company "01" against a database that the constructor
 * resets before each test. Each test seeds its own rows through BaseDatos.Sql, gets a service from
 * a factory bound to a user id and company code, and then compares the service's answers or the
 * rows it left. The asserted ids come from insertion order into the freshly emptied tables: for
 * example, the first gen_moneda row is id 1 and the second system is id 2.
 */
using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using renrevan.Comercial;
using renrevan.Mantenimiento;
using renrevan.Utilitario.Documento;
using Xunit;

/// <summary>The small catalogues: currency rate, equipment systems, purchase assistant, document states, pending-item types.</summary>
public class CatalogosTests
{
    /// <summary>
    /// xUnit builds a new instance for every Fact, so each test starts from the empty samm_vacia.db
    /// copy. Tests never overlap because parallelization is disabled for the whole assembly.
    /// </summary>
    public CatalogosTests() { BaseDatos.Nueva(); }

    /// <summary>
    /// Reads row id 1 of gen_moneda for company "01", with only the rate and the last modifier.
    /// Rows[0] throws when the row is missing, which makes the test fail.
    /// </summary>
    private static DataRow Moneda() { return gen_moneda.f_dttgen_monedas("id = 1", "", "cambio, id_usuarioModifico", "01").Rows[0]; }

    [Fact]
    public void TasaDeCambioUnaVezAlDia()
    {
        // The stored rate of 3900 carries a past modification time. The first enabled update
        // therefore falls on a different day from the stored one and is allowed to change it.
        BaseDatos.Sql("insert into gen_moneda (eid, abreviatura, cambio, active, fechaModificacion) values ('01', 'USD', 3900, 1, '2020-01-02 08:00:00')");
        // no configured currency: nothing changes
        Assert.Equal("", FabricaMoneda.obtenerMoneda(7, "01").f_str_cambioTrm("4000"));
        // With the setting absent, the call still answers "" but the stored rate stays at 3900.
        Assert.Equal(3900.0, Convert.ToDouble(Moneda()["cambio"]));

        // The rate update is switched on by the general/superfinancieraTrm setting being '1' for
        // company "01".
        BaseDatos.Sql("insert into gen_config (eid, modulo, config, valor) values ('01', 'general', 'superfinancieraTrm', '1')");
        Assert.Equal("", FabricaMoneda.obtenerMoneda(7, "01").f_str_cambioTrm("4000"));
        // 4000 is now stored.
        Assert.Equal(4000.0, Convert.ToDouble(Moneda()["cambio"]));
        Assert.Equal(7, Convert.ToInt32(Moneda()["id_usuarioModifico"]));   // the current user, not the company

        // the same day the rate is left alone
        Assert.Equal("", FabricaMoneda.obtenerMoneda(8, "01", "uid").f_str_cambioTrm("4100"));
        // A second call by user 8 with 4100 keeps 4000. The first update has therefore stamped the
        // row as changed today.
        Assert.Equal(4000.0, Convert.ToDouble(Moneda()["cambio"]));
    }

    [Fact]
    public void SistemasDeUnEquipo()
    {
        // System 3 is inactive but has an active link to equipment 5. Equipment 6 has only an
        // inactive link in "01" and an active link that belongs to company "02".
        BaseDatos.Sql(@"insert into cat_sistema (eid, sistema, sistema_codigo, active) values ('01', 'Hidraulico', 'HID', 1), ('01', 'Electrico', 'ELE', 1), ('01', 'Viejo', 'VIE', 0)
GO
insert into equ_equipo_sistema (eid, id_equipo, id_sistema, active) values ('01', 5, 1, 1), ('01', 5, 2, 1), ('01', 5, 3, 1), ('01', 6, 1, 0), ('02', 6, 2, 1)");
        ISistema sistema = FabricaSistema.f_obtenerSistema(1, "01", "uid");
        var lista = sistema.f_obj_obtenerSistemasXEquipo(5);
        // Results are ordered by system code: ELE comes before HID. System 3 (VIE) is dropped even
        // though its link is active.
        Assert.Equal(new[] { "ELE", "HID" }, lista.Select(s => s.sistema_codigo));
        Assert.Equal(new[] { 2, 1 }, lista.Select(s => s.id_sistema));
        Assert.Equal("Electrico", lista[0].sistema);
        // Here the link row and the system are both id 2 for Electrico, so this assertion cannot
        // tell which id the field holds.
        Assert.Equal(2, lista[0].id);
        Assert.Empty(sistema.f_obj_obtenerSistemasXEquipo(6));   // inactive link, other company
    }

    [Fact]
    public void ComprasSugeridas()
    {
        // Catalogue 10 has prices of 100 (A), 90 (B), 50 on inactive list V, and 10 on list O of
        // company "02". Catalogue 11 has A at 20 and an inactive link to B at 5. Catalogue 12 ties
        // at 7.
        BaseDatos.Sql(@"insert into cat_listaPrecio (eid, listaPrecio, listaPrecio_codigo, active) values ('01', 'Proveedor A', 'A', 1), ('01', 'Proveedor B', 'B', 1), ('01', 'Vieja', 'V', 0), ('02', 'Otra', 'O', 1)
GO
insert into cat_catalogo_listaPrecio (eid, id_catalogo, id_listaPrecio, precio, active) values ('01', 10, 1, 100, 1), ('01', 10, 2, 90, 1), ('01', 10, 3, 50, 1), ('02', 10, 4, 10, 1), ('01', 11, 1, 20, 1), ('01', 11, 2, 5, 0), ('01', 12, 1, 7, 1), ('01', 12, 2, 7, 1)");
        DataTable t = FabricaAsistenteCompras.obtenerAsistenteCompras(1, "01", "uid").f_dtt_obtenerComprasSugeridas();
        // For each catalogue, only the lowest price among active lists and active links of "01"
        // appears. Catalogue 10 gives B 90, because 50 and 10 don't count. A tie keeps both rows,
        // and the order is by catalogue, then list code.
        Assert.Equal(new[] { "10 B 90", "11 A 20", "12 A 7", "12 B 7" }, t.Rows.Cast<DataRow>().Select(r => r["id_catalogo"] + " " + r["listaPrecio_codigo"] + " " + r["precio"]));
    }

    [Fact]
    public void EstadosDestinoYMotivos()
    {
        BaseDatos.Sql(@"insert into doc_subtipoDocumento (eid, id_tipoDocumento) values ('01', 2)
GO
insert into doc_estadoTipoDocumento (eid, estadoTipoDocumento, estadoTipoDocumento_codigo, id_tipoDocumento, orden) values ('01', 'Nueva', 'NUE', 2, 1), ('01', 'En ejecucion', 'EJE', 2, 2), ('01', 'Aprobada', 'APR', 2, 3), ('01', 'Cerrada', 'CER', 2, 4), ('01', 'Anulada', 'ANU', 2, 5)
GO
insert into doc_estadoTipoDocumento_subtipoDocumento (eid, id_subtipoDocumento, id_estadoTipoDocumento, [id_estadoTipoDocumento.destino], active) values ('01', 1, 1, 5, 1), ('01', 1, 1, 2, 1), ('01', 1, 1, 3, 1), ('01', 1, 1, 4, 1), ('01', 1, 2, 4, 1), ('01', 1, 1, 1, 0)
GO
insert into doc_documento (eid, id_subtipoDocumento, id_estadoTipoDocumento) values ('01', 1, 1)
GO
insert into seg_usuario (eid, id_perfil) values ('01', 1), ('01', 3)
GO
insert into doc_estadoTipoDocumento_perfil (eid, id_perfil, id_estadoTipoDocumento, active) values ('01', 3, 2, 1), ('01', 3, 5, 0)
GO
insert into doc_motivoestado (eid, motivoestado, id_estadoTipoDocumento, active) values ('01', 'Duplicada', 5, 1), ('01', 'Cliente desiste', 5, 1), ('01', 'Retirado', 5, 0), ('01', 'Repuesto', 2, 1)
GO
insert into doc_documento_estadoTipoDocumento (eid, id_documento, id_estadoTipoDocumento, id_motivoestado, notas) values ('01', 1, 1, null, 'creada')");
        // Lists the target states from document 1, for user u, as "id name".
        Func<int, string[]> destinos = u => FabricaEstadoTipoDocumento.f_obj_obtenerEstadoTipoDocumento(u, "01").f_dtt_obtenerEstadosDestino(1).Rows.Cast<DataRow>().Select(r => r["id"] + " " + r["estadoTipoDocumento"]).ToArray();
        // a work order never goes straight to approved or closed; the super administrator gets every other target
        Assert.Equal(new[] { "2 En ejecucion", "5 Anulada" }, destinos(1));
        // User 2 has profile 3. Its active permission covers state 2, while its permission for
        // state 5 is inactive, so only "2 En ejecucion" remains. The inactive 1→1 link appears for
        // neither user.
        Assert.Equal(new[] { "2 En ejecucion" }, destinos(2));

        IEstadoTipoDocumento estados = FabricaEstadoTipoDocumento.f_obj_obtenerEstadoTipoDocumento("01");
        // The reasons for state 5 leave out the inactive "Retirado". They are sorted here because
        // the test doesn't check their order.
        Assert.Equal(new[] { "Cliente desiste", "Duplicada" }, estados.f_dtt_obtenerMotivosXEstado(5).Rows.Cast<DataRow>().Select(r => r["motivoestado"].ToString()).OrderBy(m => m));
        Assert.Equal("Anulada", estados.f_obj_obtenerEstadoDocumento(5, 1).a_str_estadoTipoDocumento);
        // Document 1's only history row points to state 1, whose code is NUE.
        Assert.Equal("NUE", estados.f_dtt_obtenerEstadosXDocumento(1).Rows[0]["estadoTipoDocumento_codigo"]);
    }

    [Fact]
    public void TiposPendiente()
    {
        ITipoPendiente tipos = FabricaTipoPendiente.f_obj_obtenerTipoPendiente(1, "01", "uid");
        // id 0 creates a new type, and the answer carries its new id.
        JObject r = tipos.f_obj_crearTipoPendiente("{\"id\": 0, \"tipoPendiente\": \"Repuesto\"}");
        Assert.Equal("ok", (string)r["respuesta"]);
        int id = (int)r["id"];
        // Sending the existing id renames the type instead of adding a second one.
        Assert.Equal("ok", (string)tipos.f_obj_crearTipoPendiente("{\"id\": " + id + ", \"tipoPendiente\": \"Repuestos\"}")["respuesta"]);
        // The same service also implements InterpreteId. A lookup by name finds the new name, and
        // the old name now yields 0.
        Assert.Equal(id, ((InterpreteId)tipos).f_int_obtenerID("Repuestos"));
        Assert.Equal(0, ((InterpreteId)tipos).f_int_obtenerID("Repuesto"));
        Assert.Equal(1, tipos.f_dtt_consularTipoPendiente("active = 1", "id").Rows.Count);

        Assert.Equal("ok", (string)tipos.f_obj_eliminarTipoPendiente(id)["respuesta"]);
        Assert.Equal(0, tipos.f_dtt_consularTipoPendiente("active = 1", "id").Rows.Count);
        // Deletion only deactivates: the row and its name remain.
        Assert.Equal("Repuestos", tipos.f_dtt_consularTipoPendiente("id = " + id, "tipoPendiente").Rows[0][0]);
        // An unknown id fails.
        Assert.Equal("fallo", (string)tipos.f_obj_eliminarTipoPendiente(99)["respuesta"]);

        r = tipos.f_obj_crearTipoPendiente("{\"id\": 0}");
        Assert.Equal("fallo", (string)r["respuesta"]);
        // A missing tipoPendiente fails with a message that names the field.
        Assert.Contains("tipoPendiente", (string)r["mensaje"]);
    }
}
