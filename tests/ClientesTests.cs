/*
 * Tests how clients (ter_tercero) and their branches (ter_sucursal) of company "01" are created,
 * edited, updated and queried. The constructor resets the database and seeds one zone, status,
 * nature and price list, plus users 1 (asesor) and 2 (tecnico), which the services resolve from
 * codes or names. Each call answers "ok|<id>", "error|<message>", or "" for a successful update,
 * and the tests then read stored rows with Fila and the branch tree with Codigos. A branch's
 * recursive code is the client nit followed by one three-digit counter per level: the second child
 * of the first top branch of nit 900 is 900-001-002.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;

/// <summary>Clients and their branches.</summary>
public class ClientesTests
{
    /// <summary>A zone, a status, a nature, a price list and two users of company 01.</summary>
    public ClientesTests()
    {
        BaseDatos.Nueva();
        BaseDatos.Sql(@"insert into gen_zona (eid, zona_codigo) values ('01', 'Z1')
GO
insert into ter_estadoTercero (eid, estadoTercero) values ('01', 'Activo')
GO
insert into ter_naturalezaTercero (eid, naturalezaTercero) values ('01', 'Juridica')
GO
insert into cat_listaPrecio (eid, listaPrecio, listaPrecio_codigo) values ('01', 'General', 'L1')
GO
insert into seg_usuario (eid, usuario) values ('01', 'asesor'), ('01', 'tecnico')");
    }

    /// <summary>
    /// Unlike BaseDatos.Fila, this reads through ConsultaBD by id, joins only the first row, and
    /// throws when no row matches.
    /// </summary>
    static string Fila(string tabla, int id, string campos) => string.Join("|", new ConsultaBD().f_dtt_datosXtabla(tabla, "id = " + id, campos).Rows[0].ItemArray);
    /// <summary>
    /// Every branch, ordered by id, as "code recursiveCode active".
    /// </summary>
    static string[] Codigos() => ter_sucursal.f_dttter_sucursales("", "id", "sucursal_codigo, codigorecursiva, active", "").Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + " " + r[2]).ToArray();

    [Fact]
    public void ClienteDesdeJsonConSucursal()
    {
        // User 3, company "01".
        Iclientes clientes = Fabricacliente.obtenerCliente(3, "01", "uid");
        ter_tercero tercero;
        // The JSON uses relaxed syntax, which JObject.Parse accepts. The price list is given by
        // its code L1, and crearSucursal is the string 'true'.
        string json = "{tercero:'Cliente SA', tercero_codigo:'C1', tercero_nit:'900', id_zona:1, id_estadoTercero:1, id_naturalezaTercero:1, id_listaPrecio:'L1', esCliente:true, esProspecto:true, crearSucursal:'true'}";
        // The out parameter receives the new client.
        Assert.Equal("ok|1", clientes.f_str_agregarTerceros(JObject.Parse(json), out tercero));
        Assert.Equal(1, tercero.a_int_id);
        Assert.Equal("01|Cliente SA|900|1|1|1|True|True", Fila("ter_tercero", 1, "eid, tercero, tercero_nit, id_zona, id_estadoTercero, id_naturalezaTercero, esCliente, esProspecto"));
        // Code L1 resolves to list id 1 in the link table.
        Assert.Equal("1|1", Fila("ter_tercero_listaprecio", 1, "id_tercero, id_listaprecio"));
        // The branch takes the client's name and zone. Its code C1 comes from tercero_codigo, and
        // its recursive code 900-001 from the nit.
        Assert.Equal("01|Cliente SA|1|1", Fila("ter_sucursal", 1, "eid, sucursal, id_tercero, id_zona"));
        Assert.Equal(new[] { "C1 900-001 True" }, Codigos());
        // a prospect from JSON gets no quote: that path passes the quote subtype as 0
        Assert.Empty(new ConsultaBD().f_dtt_datosXtabla("doc_documento.cotizacion", "", "id").Rows);

        Assert.Equal("error|el tercero_nit ya existe", clientes.f_str_agregarTerceros(JObject.Parse(json), out tercero));
        // An unknown price-list code is rejected.
        Assert.Equal("error|No existe la listaPrecio L9", clientes.f_str_agregarTerceros(JObject.Parse("{tercero:'Otro', tercero_nit:'901', id_listaPrecio:'L9'}"), out tercero));
        // Neither failed call added a client.
        Assert.Single(ter_tercero.f_dttter_terceros("", "", "id", "").Rows);
    }

    [Fact]
    public void ClientePorParametrosEditadoYActualizado()
    {
        Iclientes clientes = Fabricacliente.obtenerCliente(3, "01");
        // with a branch the answer is the branch's; zone, status and nature go by code and name
        Assert.Equal("ok|1", clientes.f_str_CrearCliente("Cliente SA", "C1", "900", "Calle 1", "Ana", "555", "", "a@p.co", "", "", "", "CSA",
            true, false, false, false, false, "A", "Z1", "Activo", "L1", "Juridica", true, 0, 3, "01", true));
        // Zone Z1, status Activo and nature Juridica all resolve to id 1. Because branch 1 and
        // client 1 share id 1 here, "ok|1" can't tell the two answers apart.
        Assert.Equal("01|Cliente SA|C1|1|1|1|CSA", Fila("ter_tercero", 1, "eid, tercero, tercero_codigo, id_zona, id_estadoTercero, id_naturalezaTercero, tercero_nombreCorto"));
        Assert.Equal("1|1", Fila("ter_tercero_listaprecio", 1, "id_tercero, id_listaprecio"));
        Assert.Equal("01|Cliente SA|C1|1|1|1|Ana|a@p.co|Calle 1", Fila("ter_sucursal", 1, "eid, sucursal, sucursal_codigo, id_tercero, id_zona, id_estadoTercero, contacto, Email, Direccion"));
        // With no branch requested, "ok|2" is the client's own id.
        Assert.Equal("ok|2", clientes.f_str_CrearCliente("Sin sucursal", "C2", "901", "", "", "", "", "", "", "", "", "",
            true, false, false, false, false, "", "NOZONA", "", "", "", false, 0, 3, "01", false));
        // The unknown zone NOZONA and the empty status are stored as 0, not reported.
        Assert.Equal("0|0", Fila("ter_tercero", 2, "id_zona, id_estadoTercero"));
        // a nit that exists makes no branch and keeps its error
        Assert.Equal("error|el tercero_nit ya existe", clientes.f_str_CrearCliente("Otro", "C3", "901", "", "", "", "", "", "", "", "", "",
            true, false, false, false, false, "", "", "", "", "", false, 0, 3, "01", true));

        // editing writes the descriptive fields and flags only
        Assert.Equal("ok|1", clientes.f_str_editarCliente(1, "Cliente SAS", "C1", "900", "Calle 2", "Ana", "556", "", "a@p.co", "", "", "", "CSA",
            false, true, false, false, false, "B", "", "", "", "", false, 0, 3, "01"));
        // Zone and status stay at 1 even though empty strings were passed.
        Assert.Equal("Cliente SAS|Calle 2|False|True|B|1|1", Fila("ter_tercero", 1, "tercero, direccion, esCliente, esProveedor, clasificacion, id_zona, id_estadoTercero"));

        ter_tercero tercero;
        // Updating by nit changes only the fields given: the phone becomes 600 and the name is
        // kept.
        Assert.Equal("", clientes.f_str_actualizarTerceros(JObject.Parse("{tercero_nit:'900', telefono:'600'}"), out tercero));
        Assert.Equal("600|Cliente SAS", Fila("ter_tercero", 1, "telefono, tercero"));
        // An unknown nit gives an error.
        Assert.Equal("error|No existe ningun tercero con el tercero_nit: 999", clientes.f_str_actualizarTerceros(JObject.Parse("{tercero_nit:'999'}"), out tercero));
        Assert.Equal(new[] { "1 Cliente SAS" }, clientes.f_dtt_ConsultarCliente("tercero_nit='900'", "id, tercero", "").Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
    }

    [Fact]
    public void SucursalesPorCodigosYSusCodigosRecursivos()
    {
        // Client 1 has nit 900 and client 2 has nit 901.
        BaseDatos.Sql("insert into ter_tercero (eid, tercero, tercero_nit) values ('01', 'Cliente SA', '900'), ('01', 'Otro', '901')");
        Isucursal sucursales = Fabricasucursal.obtenerSucursal(3, "01");
        // Creates a branch of nit 900 in zone Z1, with advisor and technician given by username,
        // status Activo, and the parent given by branch name.
        Func<string, string, string, string> crear = (nombre, codigo, padre) => sucursales.f_str_crearsucursal(true, nombre, codigo, "Ana", "555", "", "", "", true, false, false, "900", "Z1", "asesor", "tecnico", "", "Activo", padre);
        Assert.Equal("ok|1", crear("A", "S1", ""));
        // asesor and tecnico resolve to user ids 1 and 2.
        Assert.Equal("01|1|1|1|1|2|True", Fila("ter_sucursal", 1, "eid, id_tercero, id_zona, id_estadoTercero, [id_usuario.asesor], [id_usuario.tecnico], paraVenta"));
        Assert.Equal("ok|2", crear("B", "S2", ""));
        Assert.Equal("ok|3", crear("A1", "S3", "A"));
        // The tree is A(S1) → A1(S3) → A1a(S4), with A → A2(S5).
        Assert.Equal("ok|4", crear("A1a", "S4", "A1"));
        Assert.Equal("ok|5", crear("A2", "S5", "A"));
        // A branch code that already exists is rejected.
        Assert.Equal("error|sucursal_codigo ya existe", crear("X", "S1", ""));
        // Nit 999 matches no client.
        Assert.Equal("error|El tercero no existe o esta duplicado", sucursales.f_str_crearsucursal(true, "X", "S9", "", "", "", "", "", false, false, false, "999", "", "", "", "", "", ""));
        Assert.Equal(new[] { "S1 900-001 True", "S2 900-002 True", "S3 900-001-001 True", "S4 900-001-001-001 True", "S5 900-001-002 True" }, Codigos());

        // A1 moves under B with its own branch; an unknown zone leaves none
        Assert.Equal("ok|3", sucursales.f_str_editar_sucursal(3, true, "A1", "S3", "", "", "", "", "", false, false, false, "900", "NOZONA", "", "", "", "", "B"));
        // The unknown zone gives 0, and the parent becomes B, id 2.
        Assert.Equal("1|0|2", Fila("ter_sucursal", 3, "id_tercero, id_zona, id_sucursal"));
        // B is 900-002, so its first child is 900-002-001.
        Assert.Equal("900-002-001", new ter_sucursal(3, 3).a_str_codigorecursiva);
        Assert.StartsWith("900-002-001-", new ter_sucursal(4, 3).a_str_codigorecursiva);   // its children are re-coded under it

        // A keeps one child (002): the new code is counted up from 002, not down to the 001 A1 left
        Assert.Equal("ok|6", crear("A3", "S6", "A"));
        // A's remaining child A2 holds 002, so A3 gets 003.
        Assert.Equal("900-001-003", new ter_sucursal(6, 3).a_str_codigorecursiva);
        // an edit turns B off and gives it the price list named
        Assert.Equal("ok|2", sucursales.f_str_editar_sucursal(2, false, "B", "S2", "", "", "", "", "", false, false, false, "900", "", "", "", "General", "", ""));
        // The price list is named here ("General") and resolves to id 1, while the JSON calls pass
        // its code L1.
        Assert.Equal("False|1", Fila("ter_sucursal", 2, "active, id_listaPrecio"));
    }

    [Fact]
    public void SucursalDesdeJsonYSucursalPorDefecto()
    {
        BaseDatos.Sql("insert into ter_tercero (eid, tercero, tercero_nit) values ('01', 'Cliente SA', '900'), ('01', 'Otro', '901')");
        Isucursal sucursales = Fabricasucursal.obtenerSucursal(3, "01");
        ter_sucursal sucursal;
        // A client with no branch gives 0.
        Assert.Equal(0, sucursales.f_int_sucursalXDefecto(1));
        // id_usuario_asesor is stored in [id_usuario.asesor], and the price-list code L1 becomes
        // id 1.
        Assert.Equal("ok|1", sucursales.f_str_agregarSucursal(JObject.Parse("{sucursal:'Sur', sucursal_codigo:'S1', id_tercero:1, id_zona:1, id_listaPrecio:'L1', Email:'sur@p.co', id_usuario_asesor:1}"), out sucursal));
        Assert.Equal(1, sucursal.a_int_id);
        // The recursive code 900-001 comes from client 1's nit.
        Assert.Equal("01|Sur|1|1|sur@p.co|1|900-001|1", Fila("ter_sucursal", 1, "eid, sucursal, id_tercero, id_zona, Email, [id_usuario.asesor], codigorecursiva, id_listaPrecio"));
        Assert.Equal(1, sucursales.f_int_sucursalXDefecto(1));
        Assert.Equal("ok|2", sucursales.f_str_agregarSucursal(JObject.Parse("{sucursal:'Norte', sucursal_codigo:'S2', id_tercero:1}"), out sucursal));
        Assert.Equal(1, sucursales.f_int_sucursalXDefecto(1));   // several: the first
        // The next successful branch still gets id 3, so this failure consumed no id.
        Assert.Equal("error|No existe la listaPrecio L9", sucursales.f_str_agregarSucursal(JObject.Parse("{sucursal:'X', sucursal_codigo:'S3', id_tercero:2, id_listaPrecio:'L9'}"), out sucursal));

        // Updating by branch code changes only the phone.
        Assert.Equal("", sucursales.f_str_actualizarSucursal(JObject.Parse("{sucursal_codigo:'S2', telefono:'600'}"), out sucursal));
        Assert.Equal("600|Norte", Fila("ter_sucursal", 2, "telefono, sucursal"));
        Assert.Equal("error|No existe ninguna sucursal con el sucursal_codigo: S9", sucursales.f_str_actualizarSucursal(JObject.Parse("{sucursal_codigo:'S9'}"), out sucursal));
        Assert.Equal(new[] { "S1", "S2" }, sucursales.f_dtt_consultarsucursal("id_tercero = 1", "sucursal_codigo", "id").Rows.Cast<DataRow>().Select(r => r[0]));
        // A child of branch 1 gets 900-001-001.
        Assert.Equal("ok|3", sucursales.f_str_agregarSucursal(JObject.Parse("{sucursal:'Sur Uno', sucursal_codigo:'S4', id_tercero:1, id_sucursal:1}"), out sucursal));
        Assert.Equal("1|900-001-001", Fila("ter_sucursal", 3, "id_sucursal, codigorecursiva"));
        // active:false is stored as False.
        Assert.Equal("ok|4", sucursales.f_str_agregarSucursal(JObject.Parse("{sucursal:'Oeste', sucursal_codigo:'S5', id_tercero:1, active:false}"), out sucursal));
        Assert.Equal("False", Fila("ter_sucursal", 4, "active"));
    }
}
