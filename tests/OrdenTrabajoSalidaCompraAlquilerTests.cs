/*
 * Covers creation from JSON of work orders, warranty reopenings of work orders, stock issues,
 * purchase orders and rentals, through the document interfaces from FabricaDocumentos, for user 1
 * in company 01. The constructor seeds a fresh database with document types, subtypes, states,
 * flows, a client, a branch, equipment and a taxed catalogue item. Each test then creates
 * documents and reads rows back through Fila, whose results the assertions spell with | between
 * columns and ; between rows. Document ids and per-subtype numbers follow the order of creation,
 * so the expected values depend on the sequence of calls inside each test.
 */
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using Xunit;
using static BaseDatos;

public class OrdenTrabajoSalidaCompraAlquilerTests
{
    /// <summary>Types 2 ot, 6 salida (esSalida), 7 ordenCompra, 9 alquiler; subtypes 1 OT, 2 OTG (warranty), 3 SAL, 4 OC, 5 ALQ (set for profile 3 of
    /// user 1); states 1 OT NUE, 2 OT APR, 3 ALQ NUE; flows: new OT, OTG from an OT in NUE; client 1 C1 (branch 1 S1); equipment 1 SER-1;
    /// catalogue 1 Filtro (INV-1, tax 19 %, price 30).</summary>
    public OrdenTrabajoSalidaCompraAlquilerTests()
    {
        BaseDatos.Nueva();
        // Only the ot and alquiler tables get a profile link, which lets those documents take
        // subtypes 1 and 5 when the JSON names none; the issue and purchase-order JSON below gives
        // its subtype explicitly.
        BaseDatos.Sql(@"insert into doc_tipoDocumento (id, tipoDocumento, tipoDocumento_codigo, esSalida) values (2, 'O', 'doc_documento_ot', 0), (6, 'S', 'doc_documento_salida', 1), (7, 'C', 'doc_documento_ordenCompra', 0), (9, 'A', 'doc_documento_alquiler', 0)
GO
insert into doc_subtipoDocumento (eid, id_tipoDocumento, subtipoDocumento_codigo, prefijo) values ('01', 2, 'OT', 'OT'), ('01', 2, 'OTG', 'OTG'), ('01', 6, 'SAL', 'SAL'), ('01', 7, 'OC', 'OC'), ('01', 9, 'ALQ', 'ALQ')
GO
insert into doc_estadoTipoDocumento (eid, estadoTipoDocumento, estadoTipoDocumento_codigo, id_tipoDocumento, orden) values ('01', 'Nueva', 'NUE', 2, 1), ('01', 'Aprobada', 'APR', 2, 2), ('01', 'Nuevo', 'NUE', 9, 1)
GO
insert into doc_flujoDocumento (eid, [id_subtipoDocumento.origen], [id_estadoTipoDocumento.origen], [id_subtipoDocumento.destino], [id_estadoTipoDocumento.resultado], replicarItems, active) values ('01', 0, 0, 1, 0, 0, 1), ('01', 1, 1, 2, 0, 0, 1)
GO
insert into seg_usuario (eid, usuario, id_perfil, [id_tercero.cliente]) values ('01', 'ana', 3, 1)
GO
insert into doc_subtipoDocumento_perfil (eid, tabla, id_perfil, id_subtipoDocumento) values ('01', 'doc_documento.ot', 3, 1), ('01', 'doc_documento.alquiler', 3, 5)
GO
insert into ter_tercero (eid, tercero, tercero_codigo) values ('01', 'Cliente SA', 'C1')
GO
insert into ter_sucursal (eid, sucursal, id_tercero, sucursal_codigo) values ('01', 'Principal', 1, 'S1')
GO
insert into equ_equipo (eid, equipo_serial) values ('01', 'SER-1')
GO
insert into gen_impuesto (eid, valor) values ('01', 19)
GO
insert into cat_catalogo (eid, catalogo, catalogo_codigo, codigoInventario, id_impuesto, precioVenta) values ('01', 'Filtro', 'REP-1', 'INV-1', 1, 30)");
    }

    [Fact]
    public void OrdenDeTrabajoNuevaAprobadaYReabiertaEnGarantia()
    {
        IDocumentoOrdenTrabajo o = FabricaDocumentos.obtenerOrdenTrabajo(1, "01", "licencia");
        doc_documento_ot ot;
        // The JSON has no subtype, so the order takes subtype 1 through the profile link, gets
        // number 1 and starts in state 1 (NUE).
        Assert.Equal("ok|", o.f_str_crearOT(JObject.Parse("{'id_sucursal': 1, 'id_equipo': 1, 'id_tercero_cliente': 1, 'motivoServicio': 'No enciende', 'doc_itemDocumento': [{'id_catalogo': 1, 'cantidadPlaneado': 2, 'valorUnitarioPlaneado': 30}]}"), out ot));
        Assert.Equal("1|OT|1|1", Fila("doc_documento", "id = 1", "id_subtipoDocumento, prefijo, documento_numero, id_estadoTipoDocumento"));
        Assert.Equal("1|1|No enciende", Fila("doc_documento.ot", "id = 1", "id_sucursal, id_equipo, motivoServicio"));
        // subtotalPlaneado is quantity times unit value: 2 × 30 = 60.
        Assert.Equal("1|60", Fila("doc_itemDocumento", "", "id_documento, subtotalPlaneado"));

        // With aprobarAlCrearOT set to 1, the next order is created directly in state 2 (APR) and
        // numbered 2 within subtype 1.
        BaseDatos.Sql("insert into gen_config (eid, modulo, config, valor) values ('01', 'ots', 'aprobarAlCrearOT', '1')");
        Assert.Equal("ok|", o.f_str_crearOT(JObject.Parse("{'id_sucursal': 1}"), out ot));
        Assert.Equal("1|OT|2|2", Fila("doc_documento", "id = 2", "id_subtipoDocumento, prefijo, documento_numero, id_estadoTipoDocumento"));

        // The order without id_sucursal is refused, and the count of 2 shows no document row was
        // added for it.
        Assert.Equal("schema|Es requerido el campo id_sucursal no null/vacio", o.f_str_crearOT(JObject.Parse("{'id_equipo': 1}"), out ot));
        Assert.Equal("2", Fila("doc_documento", "", "count(*)"));

        // The setting is removed before the reopenings, which are expected in state 1.
        BaseDatos.Sql("delete from gen_config");
        // The answer reads OK|prefix-number|new id. OTG numbers start again at 1, while the
        // document id goes on to 3.
        Assert.Equal("OK|OTG-1|3", o.f_str_crearReaperturaOT("{'idOT': 1, 'doc_documento_ot': {'subtipoDocumento': 'OTG', 'diagnosticoInicial': 'Garantía'}}"));
        // The reopening points back to order 1 through id_documento and carries its client.
        Assert.Equal("2|OTG|1|1|1|1", Fila("doc_documento", "id = 3", "id_subtipoDocumento, prefijo, documento_numero, id_estadoTipoDocumento, id_documento, [id_tercero.cliente]"));
        // Branch, equipment and reason come from order 1; the diagnosis comes from the JSON.
        Assert.Equal("1|1|No enciende|Garantía", Fila("doc_documento.ot", "id = 3", "id_sucursal, id_equipo, motivoServicio, diagnosticoInicial"));
        // The item and the attribute of a reopening stay on the new order; the attribute keeps its text and its code apart.
        Assert.Equal("OK|OTG-2|4", o.f_str_crearReaperturaOT("{'idOT': 1, 'doc_documento_ot': {'subtipoDocumento': 'OTG'}, 'doc_itemDocumento': {'catalogo': 'INV-1', 'cantidad': 1, 'documento_codigo': ''}, " +
            "'doc_documentoAtributo': {'id_atributo': '', 'documentoAtributo': 'Rojo', 'documentoAtributo_codigo': 'R'}}"));
        // The item given as INV-1 is matched by codigoInventario, since the catalogue code is
        // REP-1. Quantity 1 lands on document 4.
        Assert.Equal("4|1", Fila("doc_itemDocumento", "id_documento <> 1", "id_documento, cantidadPlaneado"));
        Assert.Equal("4|Rojo|R", Fila("doc_documentoAtributo", "", "id_documento, documentoAtributo, documentoAtributo_codigo"));
        // A JSON without idOT gets a bare message with no status prefix.
        Assert.Equal("El JSON no contiene el campo idOT", o.f_str_crearReaperturaOT("{}"));
    }

    [Fact]
    public void SalidaYOrdenDeCompraConDetalles()
    {
        IDocumentoSalida s = FabricaDocumentos.obtenerDocumentoSalida(1, "01", "licencia");
        doc_documento_salida sal;
        // The subtype is given explicitly as 3 (SAL).
        Assert.Equal("ok|", s.f_str_crearSalida(JObject.Parse("{'id_subtipoDocumento': 3, 'id_usuario_recibe': 1, 'id_sucursal': 1, 'doc_itemDocumento': [{'id_catalogo': 1, 'cantidadPlaneado': 2, 'valorUnitarioPlaneado': 30, 'porciva': 19}]}"), out sal));
        Assert.Equal("3|SAL|1", Fila("doc_documento", "id = 1", "id_subtipoDocumento, prefijo, documento_numero"));
        // The JSON key id_usuario_recibe fills the column [id_usuario.recibe], and the schema
        // message below names it in the dotted form.
        Assert.Equal("1|1", Fila("doc_documento.salida", "id = 1", "[id_usuario.recibe], id_sucursal"));
        Assert.Equal("schema|Es requerido el campo id_usuario.recibe no null/vacio", s.f_str_crearSalida(JObject.Parse("{'id_subtipoDocumento': 3}"), out sal));

        IDocumentoOrdenCompra c = FabricaDocumentos.obtenerDocumentoOrdenCompra(1, "01", "licencia");
        doc_documento_ordenCompra oc;
        Assert.Equal("ok|", c.f_str_crearOrdenCompra(JObject.Parse("{'id_subtipoDocumento': 4, 'id_sucursal': 1, 'id_tercero_proveedor': 1, 'doc_itemDocumento': [{'id_catalogo': 1, 'cantidadPlaneado': 3, 'valorUnitarioPlaneado': 10, 'porciva': 19}]}"), out oc));
        // Ids are shared across document types, so the purchase order takes id 2 after the issue,
        // while its own number starts at 1.
        Assert.Equal(2, oc.a_int_id);
        Assert.Equal("4|OC|1|1", Fila("doc_documento", "id = 2", "id_subtipoDocumento, prefijo, documento_numero, [id_tercero.proveedor]"));
        // Totals add the 19 % VAT: 60 × 1.19 = 71.4 for the issue's item and 30 × 1.19 = 35.7 for
        // the purchase order's.
        Assert.Equal("1|60|71.4;2|30|35.7", Fila("doc_itemDocumento", "", "id_documento, subtotalPlaneado, round(totalPlaneado, 2)"));
        Assert.Equal("schema|Es requerido el campo id_sucursal no null/vacio", c.f_str_crearOrdenCompra(JObject.Parse("{'id_subtipoDocumento': 4}"), out oc));
        // The refused purchase order leaves the count at 2.
        Assert.Equal("2", Fila("doc_documento", "", "count(*)"));
    }

    [Fact]
    public void AlquilerDesdeJSON()
    {
        IDocumentoAlquiler a = FabricaDocumentos.obtenerAlquiler(1, "01", "licencia");
        doc_documento_alquiler alq;
        // With no subtype in the JSON, subtype 5 comes through the profile link. The state is 3,
        // the NUE state of type 9, not the NUE of work orders.
        Assert.Equal("ok|", a.f_str_crearAlquiler(JObject.Parse("{'id_equipo': 1, 'id_tercero_cliente': 1, 'doc_itemDocumento': [{'id_catalogo': 1, 'cantidadPlaneado': 1, 'valorUnitarioPlaneado': 30}]}"), out alq));
        Assert.Equal("5|ALQ|1|3", Fila("doc_documento", "id = 1", "id_subtipoDocumento, prefijo, documento_numero, id_estadoTipoDocumento"));
        // Reading back through the interface returns the same document with its equipment.
        Assert.Equal("1|ALQ|1", string.Join("|", a.f_dtt_consultarAlquiler("id = 1", "", "id, prefijo, id_equipo", "01").Rows[0].ItemArray));
        Assert.Equal("schema|Es requerido el campo id_equipo no null/vacio", a.f_str_crearAlquiler(JObject.Parse("{'id_tercero_cliente': 1}"), out alq));
        // The refused rental added no row.
        Assert.Equal("1", Fila("doc_documento", "", "count(*)"));
        // An item that fails validation is reported even when a later item saves.
        Assert.Equal("schema|El campo cantidadPlaneado no tiene un valor valido: dos", a.f_str_crearAlquiler(JObject.Parse("{'id_equipo': 1, 'doc_itemDocumento': [{'id_catalogo': 1, 'cantidadPlaneado': 'dos'}, {'id_catalogo': 1, 'cantidadPlaneado': 1}]}"), out alq));
    }
}
