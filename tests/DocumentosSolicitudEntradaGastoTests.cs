/*
 * Tests the request (solicitud), receipt (entrada) and expense (gasto) documents end to end
 * against a seeded database: each test creates documents through the factory interfaces, then
 * checks stored rows with the Fila helper and loaded record objects. Requests and receipts can be
 * built either from positional parameters or from a JSON object. The tests check that both paths
 * give the same validation messages. Results come back as a "status|detail" string: ok with the
 * new id, schema for a missing required field, or fallo for a failed lookup or flow. The gasto
 * test relies on the flow table, because creating an expense changes the state of the request it
 * comes from.
 */
using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using Xunit;
using static BaseDatos;

public class DocumentosSolicitudEntradaGastoTests
{
    /// <summary>Types 0 gasto, 1 solicitud, 5 entrada; subtypes 1 SOL, 2 ENT, 3 GAS, 4 SX (no flow); states 1 SOL NUE, 2 SOL TRA, 3 ENT NUE,
    /// 4 GAS NUE; flows: new SOL, new ENT, GAS from a SOL in NUE (which moves it to TRA); clients 1 C1 (branches 1, 2), 2 C2, 3 P1;
    /// users 1 ana (client 1), 2 bodega.</summary>
    public DocumentosSolicitudEntradaGastoTests()
    {
        // xUnit builds a new instance of this class for each Fact, so Nueva and the seed script
        // below run again before every test.
        BaseDatos.Nueva();
        // The third flow row is the only one with a nonzero origin: a GAS document may follow a
        // subtype 1 document in state 1, and it records state 2 as the result. The user bodega has
        // client 0, so it belongs to no client. ALTA's response time of 4 sets the deadline
        // checked later. Catalog ids 1 and 2 are the Filtro and Aceite that items resolve to.
        BaseDatos.Sql(@"insert into doc_tipoDocumento (id, tipoDocumento, tipoDocumento_codigo) values (0, 'G', 'doc_documento_gasto'), (1, 'S', 'doc_documento_solicitud'), (5, 'E', 'doc_documento_entrada')
GO
insert into doc_subtipoDocumento (eid, id_tipoDocumento, subtipoDocumento_codigo, prefijo) values ('01', 1, 'SOL', 'SOL'), ('01', 5, 'ENT', 'ENT'), ('01', 0, 'GAS', 'GAS'), ('01', 1, 'SX', 'SX')
GO
insert into doc_estadoTipoDocumento (eid, estadoTipoDocumento, estadoTipoDocumento_codigo, id_tipoDocumento, orden) values ('01', 'Nueva', 'NUE', 1, 1), ('01', 'En trámite', 'TRA', 1, 2), ('01', 'Nueva', 'NUE', 5, 1), ('01', 'Nuevo', 'NUE', 0, 1)
GO
insert into doc_flujoDocumento (eid, [id_subtipoDocumento.origen], [id_estadoTipoDocumento.origen], [id_subtipoDocumento.destino], [id_estadoTipoDocumento.resultado], replicarItems, active) values
  ('01', 0, 0, 1, 0, 0, 1), ('01', 0, 0, 2, 0, 0, 1), ('01', 1, 1, 3, 2, 0, 1)
GO
insert into doc_prioridadDocumento (eid, prioridadDocumento_codigo, id_tipoDocumento, tiempoRespuesta) values ('01', 'ALTA', 1, 4)
GO
insert into ter_tercero (eid, tercero, tercero_codigo) values ('01', 'Cliente SA', 'C1'), ('01', 'Otro SA', 'C2'), ('01', 'Proveedor SA', 'P1')
GO
insert into ter_sucursal (eid, sucursal, id_tercero, sucursal_codigo) values ('01', 'Principal', 1, 'S1'), ('01', 'Norte', 1, 'S2')
GO
insert into ter_contacto (eid, id_tercero, contacto) values ('01', 1, 'Ana')
GO
insert into seg_usuario (eid, usuario, [id_tercero.cliente]) values ('01', 'ana', 1), ('01', 'bodega', 0)
GO
insert into doc_medioSolicitud (eid, medioSolicitud) values ('01', 'Correo'), ('01', 'Teléfono')
GO
insert into equ_equipo (eid, equipo_serial) values ('01', 'SER-1')
GO
insert into gen_zona (eid, zona_codigo) values ('01', 'Z1')
GO
insert into ort_departamentoSolicitud (eid, departamentoSolicitud_codigo) values ('01', 'MTO')
GO
insert into gen_moneda (eid, abreviatura) values ('01', 'COP')
GO
insert into cat_catalogo (eid, catalogo, catalogo_codigo, id_tipoCatalogo) values ('01', 'Filtro', 'REP-1', 2), ('01', 'Aceite', 'REP-2', 2)");
    }

    /// <summary>
    /// Solicitud takes the user id, so a test can act as user 1 (client 1) or user 2 (no client).
    /// Entrada and Gasto always act as user 1. All three use eid "01", which matches the seed.
    /// </summary>
    private static IDocumentoSolicitud Solicitud(int usuario) { return FabricaDocumentos.obtenerSolicitud(usuario, "01", "licencia"); }
    private static IDocumentoEntrable Entrada() { return FabricaDocumentos.obtenerEntrada(1, "01", "licencia"); }
    private static IDocumentoGasto Gasto() { return FabricaDocumentos.obtenerDocumentoGasto(1, "01", "licencia"); }

    /// <summary>
    /// Keeps the start time, priority ALTA, serial SER-1, zone Z1, department MTO, provider P1 and
    /// external code EXT-9 fixed. Only the subtype prefix, client, branch, request medium,
    /// comma-separated contact ids and reason vary.
    /// </summary>
    private static string CrearSolicitud(IDocumentoSolicitud s, string prefijo, string cliente, string sucursal, string medio, string contactos, string motivo)
    {
        return s.f_str_crearDocumentoSolicitud("", prefijo, new DateTime(2024, 3, 1, 8, 0, 0), DateTime.MinValue, "ALTA", cliente, sucursal, "SER-1", "Z1", contactos, "Luis", "Jefe",
            "Calle 1", "555", "luis@p.co", "MTO", medio, motivo, "P1", false, "EXT-9");
    }

    [Fact]
    public void SolicitudPorParametrosYDesdeJSON()
    {
        IDocumentoSolicitud s = Solicitud(1);
        // Client and branch are empty here, yet the stored request has client 1 and branch 1, so
        // user 1's client fills the gap.
        Assert.Equal("ok|1", CrearSolicitud(s, "SOL", "", "", "Teléfono", "1", "No enciende"));
        doc_documento_solicitud sol = new doc_documento_solicitud(1, 1);
        // The medium Teléfono resolves to id 2 and provider P1 to tercero 3. The state is 1, the
        // new-request state.
        Assert.Equal("SOL|1|1|1|1|1|1|1|1|2|No enciende|EXT-9|3", string.Join("|", sol.a_str_prefijo, sol.a_int_documento_numero, sol.a_int_id_estadoTipoDocumento, sol.a_int_id_tercero_cliente,
            sol.a_int_id_sucursal, sol.a_int_id_equipo, sol.a_int_id_zona, sol.a_int_id_departamentoSolicitud, sol.a_int_id_subtipoDocumento, sol.a_int_id_medioSolicitud, sol.a_str_motivoServicio,
            sol.a_str_documento_codigo, sol.a_int_id_tercero_proveedor));
        // The 8:00 start plus ALTA's 4 hours gives a deadline of 12:00.
        Assert.Equal(new DateTime(2024, 3, 1, 12, 0, 0), sol.a_dat_fechaLimite_fh);
        // Fila joins the columns with "|" and the rows with ";", as the multi-row expectations
        // further down show.
        Assert.Equal("1|1", Fila("doc_documento_estadoTipoDocumento", "", "id_documento, id_estadoTipoDocumento"));
        Assert.Equal("1|1", Fila("doc_documento_contacto", "", "id_documento, id_contacto"));

        // The JSON path takes the medium by name (Correo is id 1) and an explicit client 2. Its
        // item names only a catalog id.
        JObject json = JObject.Parse(@"{ id_subtipoDocumento: 1, 'id_tercero.cliente': 2, medioSolicitud: 'Correo', motivoServicio: 'Fuga de aceite',
            doc_itemDocumento: [ { id_catalogo: 2, cantidadPlaneado: 1 } ] }");
        doc_documento_solicitud creada;
        Assert.Equal("ok|2", s.f_str_crearSolicitud(json, out creada));
        Assert.Equal("SOL|2|2|1|Fuga de aceite", Fila("view_doc_documento_solicitud", "id = 2", "prefijo, documento_numero, [id_tercero.cliente], id_medioSolicitud, motivoServicio"));
        // The item's itemDocumento is filled with the catalog name Aceite because the JSON gave no
        // name.
        Assert.Equal("2|Aceite", Fila("doc_itemDocumento", "", "id_documento, itemDocumento"));
        Assert.Equal("Fuga de aceite", s.f_dtt_consultarSolicitud("documento_numero = 2", "", "motivoServicio", "01").Rows[0][0]);

        Assert.StartsWith("schema|Es requerido el campo motivoServicio", s.f_str_crearSolicitud(JObject.Parse("{ id_subtipoDocumento: 1 }"), out creada));
        // The parameter path reports the same schema message for an empty reason. StartsWith
        // leaves room for any text after it.
        Assert.StartsWith("schema|Es requerido el campo motivoServicio", CrearSolicitud(s, "SOL", "C1", "S2", "", "", ""));
        Assert.Equal("fallo|No existe el medio de solicitud Fax", s.f_str_crearSolicitud(JObject.Parse("{ id_subtipoDocumento: 1, motivoServicio: 'x', medioSolicitud: 'Fax' }"), out creada));
        Assert.Equal("fallo|No existe sucursal_codigo S9", CrearSolicitud(s, "SOL", "C1", "S9", "", "", "x"));
        // Contacts are checked one by one from the comma list; 1 exists and 7 does not.
        Assert.Equal("fallo|No existe el contacto 7", CrearSolicitud(s, "SOL", "C1", "", "", "1,7", "x"));
        // SX has no flow row, so it fails on the flow check even though the prefix exists.
        Assert.Equal("fallo|error_flujoDocumento", CrearSolicitud(s, "SX", "C1", "", "", "", "x"));
        Assert.StartsWith("fallo|No hay un subtipo", CrearSolicitud(s, "", "C1", "", "", "", "x"));
        // Only ids 1 and 2 exist after every failing call above, so none of those calls left a
        // document row behind.
        Assert.Equal("1;2", Fila("doc_documento", "", "id"));
        Assert.Equal("1;2", Fila("doc_documento.solicitud", "", "id"));
        // A load by an id with no record leaves a_int_id at 0.
        Assert.Equal(0, new doc_documento_solicitud(3, 1).a_int_id);
    }

    [Fact]
    public void MisSolicitudes()
    {
        IDocumentoSolicitud s = Solicitud(1);
        CrearSolicitud(s, "SOL", "", "", "", "", "Uno");
        CrearSolicitud(s, "SOL", "C2", "", "", "", "Dos");
        CrearSolicitud(s, "SOL", "C1", "S2", "", "", "Tres");
        // Only client 1's requests come back, "Dos" of client C2 is left out, and the later
        // request comes first.
        Assert.Equal("Tres;Uno", string.Join(";", s.f_dtt_obtenerMisSolicitudes().Rows.Cast<DataRow>().Select(r => r["motivoServicio"])));
        // User 2 has client 0, so it sees no requests.
        Assert.Equal(0, Solicitud(2).f_dtt_obtenerMisSolicitudes().Rows.Count);
    }

    [Fact]
    public void EntradaConDosItems()
    {
        IDocumentoEntrable e = Entrada();
        // Provider P1, carrier C2, receiving user bodega and currency COP are given by code or
        // name. The "1" is the contact id that is linked below.
        Assert.Equal("ok|1", e.f_str_crearDocumentoEntrada("", "ENT", new DateTime(2024, 3, 1), DateTime.MinValue, "", "", "", "1", "555", "Calle 1", "Repuestos", "Luis",
            "bodega", "P1", "C2", "Llegó completo", "COP", false, ""));
        doc_documento_entrada ent = new doc_documento_entrada(1, 1);
        // The names resolve to ids: P1 to 3, C2 to 2, bodega to user 2 and COP to 1. State 3 is
        // the new-receipt state.
        Assert.Equal("ENT|1|3|3|2|2|1|Llegó completo", string.Join("|", ent.a_str_prefijo, ent.a_int_documento_numero, ent.a_int_id_estadoTipoDocumento, ent.a_int_id_tercero_proveedor,
            ent.a_int_id_tercero_transportador, ent.a_int_id_usuario_recibe, ent.a_int_id_moneda, ent.a_str_observaciones));
        Assert.Equal("1|1", Fila("doc_documento_contacto", "", "id_documento, id_contacto"));
        // An empty return means success. With no item name given, the item takes the catalog name
        // of REP-1, which is Filtro.
        Assert.Equal("", e.f_str_agregarDetalleDocumentoPlaneado("", "", "REP-1", "ENT-1", "", "", "", "", "0", "0", false, false, 2, 50, 0, 0));
        // An explicit item name is stored instead of the catalog name Aceite.
        Assert.Equal("", e.f_str_agregarDetalleDocumentoPlaneado("Aceite 20W", "", "REP-2", "ENT-1", "", "", "", "", "0", "0", false, false, 1, 30, 0, 0));
        Assert.Equal("1|1|Filtro|2;1|2|Aceite 20W|1", Fila("doc_itemDocumento", "", "id_documento, id_catalogo, itemDocumento, cantidadPlaneado"));

        doc_documento_entrada sin;
        Assert.StartsWith("schema|Es requerido el campo id_usuario.recibe", e.f_str_crearEntrada(JObject.Parse("{ id_subtipoDocumento: 2 }"), out sin));
        Assert.StartsWith("schema|Es requerido el campo id_usuario.recibe", e.f_str_crearDocumentoEntrada("", "ENT", DateTime.MinValue, DateTime.MinValue, "", "", "", "", "", "", "", "", "", "", "", "", "", false, ""));
        // Once the receiving user is given, creation succeeds, and the out parameter carries the
        // loaded record.
        Assert.Equal("ok|2", e.f_str_crearEntrada(JObject.Parse("{ id_subtipoDocumento: 2, 'id_usuario.recibe': 2 }"), out sin));
        Assert.Equal(2, sin.a_int_documento_numero);
    }

    [Fact]
    public void GastoConItemYTotales()
    {
        // Request 1 is created in state 1, the only state the GAS flow accepts as its origin.
        CrearSolicitud(Solicitud(1), "SOL", "", "", "", "", "Uno");
        IDocumentoGasto g = Gasto();
        doc_documento_gasto gasto;
        // The gasto becomes document id 2, since the request already holds id 1.
        Assert.Equal("ok|2", g.f_str_crearGasto(JObject.Parse(@"{ id_subtipoDocumento: 3, id_documento: 1, fecha_fh: '2024-03-05', observaciones: 'Viáticos',
            doc_itemDocumento: [ { id_catalogo: 1, itemDocumento: 'Hotel', cantidadPlaneado: 2, valorUnitarioPlaneado: 50, porcdto: 10, porciva: 19 } ] }"), out gasto));
        // Its number is 1 under prefix GAS, so numbering follows the prefix and not the document
        // id.
        Assert.Equal("GAS|1|4|1", string.Join("|", gasto.a_str_prefijo, gasto.a_int_documento_numero, gasto.a_int_id_estadoTipoDocumento, gasto.a_int_id_documento));
        // 2 × 50 = 100 less 10% gives 90; 19% of 90 is 17.1; 90 + 17.1 = 107.1.
        Assert.Equal("2|Hotel|2|50|90|17.1|107.1", Fila("doc_itemDocumento", "", "id_documento, itemDocumento, cantidadPlaneado, valorUnitarioPlaneado, subtotalPlaneado, ivaPlaneado, totalPlaneado"));
        // The flow's result state 2 has been written onto request 1.
        Assert.Equal("2", Fila("doc_documento", "id = 1", "id_estadoTipoDocumento"));
        // The history holds request 1 in state 1, the gasto in state 4, then request 1 in state 2,
        // in that order.
        Assert.Equal("1|1;2|4;1|2", Fila("doc_documento_estadoTipoDocumento", "", "id_documento, id_estadoTipoDocumento"));

        Assert.StartsWith("schema|Es requerido el campo fecha_fh", g.f_str_crearGasto(JObject.Parse("{ id_subtipoDocumento: 3 }"), out gasto));
        // A second gasto from request 1 fails because the request is now in state 2, not 1.
        Assert.Equal("fallo|error_flujoDocumento", g.f_str_crearGasto(JObject.Parse("{ id_subtipoDocumento: 3, id_documento: 1, fecha_fh: '2024-03-05' }"), out gasto));
        Assert.Equal("fallo|No existe el documento origen 9", g.f_str_crearGasto(JObject.Parse("{ id_subtipoDocumento: 3, id_documento: 9, fecha_fh: '2024-03-05' }"), out gasto));
    }
}
