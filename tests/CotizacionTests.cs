/*
 * Exercises quote creation through two entry points: the parameter-based IDocumentoCotizable and
 * the JSON-based IDocumentoCotizacion. Each test creates documents and reads them back, either
 * through the service's own JSON and DataTable queries or straight from the tables with Fila. The
 * expected strings show that Fila joins columns with "|" and rows with ";". Invalid input must
 * come back as a "fallo|" or "schema|" message and leave no document behind. The catalogue price,
 * tax and discount rows drive the worked subtotals, so changing a fixture value changes several
 * expected strings.
 */
using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using Xunit;
using static BaseDatos;

public class CotizacionTests
{
    /// <summary>Types 1 solicitud, 4 cotizacion, 6 salida; subtypes 1 COT, 2 CTE (set for profile 3 of user 1), 3 SOL, 4 SAL;
    /// states 1 NUE of solicitudes, 2 NUE of quotes; client 1 (nit 900, the client of user 1) with branches 1 Principal, 2 Norte;
    /// currencies 1 COP, 2 USD; catalogue 1 Filtro (INV-1, tax 19 %, price 30), 2 Mantenimiento (INV-2); attribute 1 COL of subtype 2.</summary>
    public CotizacionTests()
    {
        // xUnit builds a new instance for each test, so every test starts from a freshly made
        // database plus the rows below.
        BaseDatos.Nueva();
        // Ids follow insertion order, so the filler types R and E keep cotizacion at id 4 and
        // salida at id 6. The two ALTA priorities differ by type (4 and 48 hours), so the quote
        // has to take the type-4 one.
        BaseDatos.Sql(@"insert into doc_tipoDocumento (tipoDocumento, tipoDocumento_codigo, esSalida) values ('S', 'doc_documento_solicitud', 0), ('O', 'doc_documento_ot', 0), ('R', 'r', 0), ('C', 'doc_documento_cotizacion', 0), ('E', 'e', 0), ('Salida', 'doc_documento_salida', 1)
GO
insert into doc_subtipoDocumento (eid, id_tipoDocumento, subtipoDocumento_codigo, prefijo) values ('01', 4, 'COT', 'COT'), ('01', 4, 'CTE', 'CTE'), ('01', 1, 'SOL', 'SOL'), ('01', 6, 'SAL', 'SAL')
GO
insert into doc_estadoTipoDocumento (eid, estadoTipoDocumento, estadoTipoDocumento_codigo, id_tipoDocumento, orden) values ('01', 'Nueva', 'NUE', 1, 1), ('01', 'Nueva', 'NUE', 4, 1)
GO
insert into seg_usuario (eid, usuario, id_perfil, [id_tercero.cliente]) values ('01', 'ana', 3, 1)
GO
insert into doc_subtipoDocumento_perfil (eid, tabla, id_perfil, id_subtipoDocumento) values ('01', 'doc_documento.cotizacion', 3, 2)
GO
insert into ter_tercero (eid, tercero, tercero_nit) values ('01', 'Cliente SA', '900')
GO
insert into ter_sucursal (eid, sucursal, id_tercero) values ('01', 'Principal', 1), ('01', 'Norte', 1)
GO
insert into gen_moneda (eid, abreviatura, moneda_codigo) values ('01', '$', 'COP'), ('01', 'US$', 'USD')
GO
insert into gen_impuesto (eid, valor) values ('01', 19)
GO
insert into cat_catalogo (eid, catalogo, catalogo_codigo, codigoInventario, id_impuesto, precioVenta) values ('01', 'Filtro', 'REP-1', 'INV-1', 1, 30), ('01', 'Mantenimiento', 'ACT-1', 'INV-2', 0, 0)
GO
insert into doc_prioridadDocumento (eid, prioridadDocumento_codigo, id_tipoDocumento, tiempoRespuesta) values ('01', 'ALTA', 1, 4), ('01', 'ALTA', 4, 48)
GO
insert into cat_atributo (eid, atributo, atributo_codigo, id_subtipoDocumento) values ('01', 'Color', 'COL', 2), ('01', 'Placa', 'PLA', 1)");
    }

    /// <summary>
    /// A fixed instant lets the stored deadline be compared exactly instead of against the clock.
    /// </summary>
    private static readonly DateTime Fecha = new DateTime(2024, 5, 6, 8, 0, 0);

    /// <summary>
    /// Wraps the long creation call with a fixed contact, a validity of 30 and the code Q-1. The
    /// last argument lists contact ids, which come back as the two rows 4 and 7 of
    /// doc_documento_contacto.
    /// </summary>
    private static string Crear(IDocumentoCotizable c, string padre, string prefijo, string cliente, string sucursal = "", string moneda = "")
    {
        return c.f_str_crearDocumentoCotizacion(padre, prefijo, Fecha, Fecha.AddDays(2), "ALTA", cliente, sucursal, "", "", "Mantenimiento anual", "Ana", "Compras", "ana@c.co", 30,
            "", "", "", "Q-1", false, 0, 0, 0, 0, 0, 0, moneda, "4, 7");
    }

    [Fact]
    public void CotizacionPorParametrosConDosItems()
    {
        // Service for user 1 in company 01; that user belongs to client 1 and profile 3.
        IDocumentoCotizable c = FabricaDocumentos.obtenerCotizacion(1, "01", "licencia");
        // The result is the status followed by the new id. Branch Norte and currency USD must both
        // resolve to id 2, which is checked further down.
        Assert.Equal("ok|1", Crear(c, "", "COT", "900", "Norte", "USD"));
        // Worked numbers: quantity 4 at 25 is 100, less the 10 % discount leaves 90, and 19 % tax
        // on 90 is 17.1, giving 107.1. An empty string means the item was added to COT-1.
        Assert.Equal("", c.f_str_agregarDetalleDocumentoPlaneado("", "F-1", "REP-1", "COT-1", "", "", "", "", "0", "0", false, false, 4, 25, 10, 19));
        // This item has a description, so it is named Visita instead of the catalogue name; the
        // first item had none and took Filtro. One unit at 200 with no tax stays 200.
        Assert.Equal("", c.f_str_agregarDetalleDocumentoPlaneado("Visita", "", "ACT-1", "COT-1", "", "", "", "", "0", "0", false, false, 1, 200, 0, 0));

        JObject j = c.f_job_obtenerDocumento_CamposMostrarApi("1");
        Assert.Equal("ok|COT|1|Cliente SA|Norte|Nueva", string.Join("|", j["respuesta"], j["cotizacion"]["doc_documento_prefijo"], j["cotizacion"]["doc_documento_documento_numero"],
            j["cotizacion"]["ter_tercero_tercero"], j["cotizacion"]["ter_sucursal_sucursal"], j["cotizacion"]["doc_estadoTipoDocumento_estadoTipoDocumento"]));
        // Tax and total are doubles and are rounded to two places before comparing, because 19 %
        // of 90 need not come out as exactly 17.1.
        Assert.Equal(new[] { "Filtro|90|17.1|107.1", "Visita|200|0|200" }, j["doc_itemDocumento"].Select(i => string.Join("|", i["itemDocumento"], i["subtotalPlaneado"], Math.Round((double)i["ivaPlaneado"], 2), Math.Round((double)i["totalPlaneado"], 2))));
        // Header totals are the sums of the items: 90 + 200 = 290, 17.1 + 0 = 17.1, and 107.1 +
        // 200 = 307.1.
        Assert.Equal("290|17.1|307.1", string.Join("|", j["subtotal"], Math.Round((double)j["iva"], 2), Math.Round((double)j["total"], 2)));

        // Subtype 1 is COT, state 2 is the NUE of quotes rather than the NUE of solicitudes, and
        // priority 2 is the ALTA of type 4.
        Assert.Equal("1|1|2|1|2|2|Mantenimiento anual|Q-1", Fila("doc_documento", "id = 1", "id_subtipoDocumento, documento_numero, id_estadoTipoDocumento, [id_tercero.cliente], id_moneda, id_prioridadDocumento, documento, documento_codigo"));
        // Fecha plus 48 hours equals both the second date Crear passes and the response time of
        // the type-4 ALTA priority.
        Assert.Equal(Fecha.AddHours(48), new doc_documento(1, 1).a_dat_fechaLimite_fh);
        Assert.Equal("2|1|Mantenimiento anual|Ana|30", Fila("doc_documento.cotizacion", "id = 1", "id_sucursal, [id_usuario.asesor], documento_cotizacion, contacto, validez"));
        Assert.Equal("4;7", Fila("doc_documento_contacto", "id_documento = 1", "id_contacto"));
        // An empty filter reads the whole history table: creation wrote exactly one row, for
        // document 1 entering state 2.
        Assert.Equal("1|2", Fila("doc_documento_estadoTipoDocumento", "", "id_documento, id_estadoTipoDocumento"));
    }

    [Fact]
    public void CotizacionPorParametrosReferenciasYOrigen()
    {
        // A solicitud SOL-1 with one item of quantity 3 serves as a candidate parent. It takes id
        // 1, so new quotes start at id 2.
        BaseDatos.Sql(@"insert into doc_documento (eid, id_subtipoDocumento, id_estadoTipoDocumento, prefijo, documento_numero) values ('01', 3, 1, 'SOL', 1)
GO
insert into doc_itemDocumento (eid, id_documento, id_catalogo, cantidadPlaneado) values ('01', 1, 1, 3)");
        IDocumentoCotizable c = FabricaDocumentos.obtenerCotizacion(1, "01", "licencia");
        // Each bad reference fails: an unknown client nit, a prefix that names a solicitud subtype
        // instead of a quote one, a branch not of this client, an unknown currency, and a parent
        // code that does not exist.
        Assert.Equal("fallo|No existe el cliente 999", Crear(c, "", "COT", "999"));
        Assert.Equal("fallo|No existe el subtipo de cotización SOL", Crear(c, "", "SOL", "900"));
        Assert.Equal("fallo|No existe la sucursal Sur del cliente", Crear(c, "", "COT", "900", "Sur"));
        Assert.Equal("fallo|No existe la moneda EUR", Crear(c, "", "COT", "900", "", "EUR"));
        Assert.Equal("fallo|No existe el documento SOL-9", Crear(c, "SOL-9", "COT", "900"));
        // SOL-1 exists, but no doc_flujoDocumento row yet links subtype 3 in state 1 to a quote
        // subtype, so the parent is refused.
        Assert.Equal("fallo|error_flujoDocumento", Crear(c, "SOL-1", "COT", "900"));
        // Only the solicitud remains, so none of the failed calls left a partial document.
        Assert.Equal("1", Fila("doc_documento", "", "id"));
        // Asking for a missing id still returns JSON, and its first two properties read fallo and
        // 0.
        Assert.Equal("fallo|0", string.Join("|", c.f_job_obtenerDocumento_CamposMostrarApi("2").Properties().Take(2).Select(p => p.Value)));

        // Without prefix, client and branch: the profile's subtype, the user's client and its first branch.
        Assert.Equal("ok|2", Crear(c, "", "", ""));
        // With nothing given, subtype 2 CTE comes from profile 3 and the client from user 1.
        // Currency 1 is the first currency and branch 1 Principal is the client's first branch.
        // The number is 1 because no CTE document exists yet.
        Assert.Equal("2|CTE|1|1|1|1", Fila("doc_documento", "id = 2", "id_subtipoDocumento, prefijo, documento_numero, [id_tercero.cliente], id_moneda") + "|" + Fila("doc_documento.cotizacion", "id = 2", "id_sucursal"));
        // Adds a flow from subtype 3 in state 1 to subtype 1 with replicarItems set, which makes
        // SOL-1 a valid parent.
        BaseDatos.Sql("insert into doc_flujoDocumento (eid, [id_subtipoDocumento.origen], [id_estadoTipoDocumento.origen], [id_subtipoDocumento.destino], replicarItems) values ('01', 3, 1, 1, 1)");
        Assert.Equal("ok|3", Crear(c, "SOL-1", "COT", "900"));
        // The new quote points to document 1 and takes number 1 as the first COT. Its copied item
        // keeps the solicitud item's quantity of 3.
        Assert.Equal("1|1|3", Fila("doc_documento", "id = 3", "id_documento, documento_numero") + "|" + Fila("doc_itemDocumento", "id_documento = 3", "cantidadPlaneado"));
    }

    [Fact]
    public void CotizacionDesdeJSONConsultaYAtributos()
    {
        // The JSON entry point; besides the result string, it hands back the created quote object
        // through an out parameter.
        IDocumentoCotizacion d = FabricaDocumentos.obtenerCotizacion2(1, "01", "licencia");
        doc_documento_cotizacion q;
        // No prefix is given, so the profile's CTE subtype applies. Newtonsoft's JObject.Parse
        // accepts the single-quoted JSON.
        Assert.Equal("ok|", d.f_str_crearCOT(JObject.Parse(@"{'id_tercero_cliente': 1, 'id_sucursal': 2, 'email': 'compras@c.co',
            'doc_itemDocumento': [{'id_catalogo': 1, 'cantidadPlaneado': 4, 'valorUnitarioPlaneado': 25, 'porcdto': 10, 'porciva': 19}, {'id_catalogo': 2, 'cantidadPlaneado': 1, 'valorUnitarioPlaneado': 200}],
            'atributos': [{'id_atributo': 1, 'documentoAtributo': 'Azul'}]}"), out q));
        Assert.Equal(1, q.a_int_id);
        // Same worked numbers as the parameter path: 4 × 25 less 10 % is 90, plus 200 gives 290.
        // Tax 17.1 and total 307.1 are stored on the header.
        Assert.Equal("2|CTE|1|2|1|290|17.1|307.1", Fila("doc_documento", "id = 1", "id_subtipoDocumento, prefijo, documento_numero, id_estadoTipoDocumento, id_moneda, subtotal, round(iva, 2), round(total, 2)"));
        Assert.Equal("2|compras@c.co", Fila("doc_documento.cotizacion", "id = 1", "id_sucursal, email"));

        // A missing id_sucursal is caught by the schema check and reported with the schema prefix
        // instead of fallo.
        Assert.Equal("schema|Es requerido el campo id_sucursal no null/vacio", d.f_str_crearCOT(JObject.Parse("{'id_tercero_cliente': 1}"), out q));
        // The out object comes back with id 0 and the row count stays at 1, so nothing was saved.
        Assert.Equal("0|1", q.a_int_id + "|" + Fila("doc_documento", "", "count(*)"));

        Assert.Equal("1|CTE|1|Cliente SA", Tabla(d.f_dtt_consultarCotizacion("id = 1", "", "id, doc_documento_prefijo, doc_documento_documento_numero, ter_tercero_tercero", "01")));
        // The last argument is the company; asking in 02 for a document of 01 returns no rows.
        Assert.Equal("", Tabla(d.f_dtt_consultarCotizacion("id = 1", "", "id", "02")));
        // Only attribute COL belongs to subtype 2; PLA belongs to subtype 1 and is filtered out.
        Assert.Equal("1|COL|Color", Tabla(d.f_dtt_obtenerAtributosCOT("id_subtipoDocumento = 2", "id_atributo, cat_atributo_atributo_codigo, cat_atributo_atributo")));
        IDocumentoCotizable c = FabricaDocumentos.obtenerCotizacion(1, "01", "licencia");
        // Read by document code, the attribute carries the Azul value saved from the JSON
        // atributos array.
        JObject a = c.f_job_atributosCotizacion("CTE-1");
        Assert.Equal("ok|1|COL|Color|Azul", string.Join("|", a["respuesta"], a["atributos"].Single()["id_atributo"], a["atributos"].Single()["atributo_codigo"], a["atributos"].Single()["atributo"], a["atributos"].Single()["documentoAtributo"]));
        a = c.f_job_atributosCotizacion("CTE-9");
        // An unknown code yields fallo together with an empty attributes array, not a missing one.
        Assert.Equal("fallo|0", a["respuesta"] + "|" + a["atributos"].Count());
    }

    [Fact]
    public void DetalleDesdeTabla()
    {
        // Document 1 is a salida (subtype 4, type 6) and document 2 a quote (subtype 1); their
        // different types produce the different prices below.
        BaseDatos.Sql("insert into doc_documento (eid, id_subtipoDocumento, id_estadoTipoDocumento, prefijo, documento_numero) values ('01', 4, 0, 'SAL', 1), ('01', 1, 2, 'COT', 1)");
        IDocumentoCotizacion d = FabricaDocumentos.obtenerCotizacion2(1, "01", "licencia");
        // Each row names the catalogue by its inventory code; NADA matches no catalogue.
        DataTable t = new DataTable();
        t.Columns.Add("catalogo");
        t.Columns.Add("cantidad");
        t.Columns.Add("descuento");
        t.Rows.Add("INV-1", "2", "10");
        t.Rows.Add("NADA", "1", "0");
        doc_documento salida = new doc_documento(1, 1), cotizacion = new doc_documento(2, 1);
        // Both calls report success even though the NADA row matches nothing.
        Assert.Equal("", d.f_str_detalleDocumento(t, ref salida));
        Assert.Equal("", d.f_str_detalleDocumento(t, ref cotizacion));
        // The salida item takes the catalogue sale price of 30: 2 × 30 = 60, less 10 % is 54, 19 %
        // of 54 is 10.26, total 64.26. The quote item keeps price 0, so all its figures are zero.
        // Only two rows exist because NADA produced no item.
        Assert.Equal("1|1|Filtro|30|54|19|10.26|64.26;2|1|Filtro|0|0|19|0|0", Fila("doc_itemDocumento", "", "id_documento, id_catalogo, itemDocumento, valorUnitarioPlaneado, subtotalPlaneado, porciva, round(ivaPlaneado, 2), round(totalPlaneado, 2)"));
    }
}
