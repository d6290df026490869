/*
 * Exercises the document service across the document life cycle. It covers state changes and
 * everything they write: history, comments, closing date, origin updates and the mail notice. It
 * covers lookup by prefix, number, version or code, subtypes per profile, and the priorities,
 * deadlines, initial states and flows that steer documents. It also covers documents to send or
 * synchronize, item subtotals, and copying between planned and executed figures. The last group is
 * planned detail, origin state change with item replication, and the fields and attributes of a
 * subtype. The constructor loads types, states, transitions, three catalogue types and four
 * documents; document 4 belongs to company 02, which lookups from company 01 do not find.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using samm_logica;
using Xunit;
using static BaseDatos;

public class DocumentoServicioTests
{
    /// <summary>Types 1 solicitud, 2 ot, 4 cotizacion, 6 salida; subtypes 1 SOL, 2 OTS, 3 COT; states 1-2 of SOL (NUE, CER),
    /// 3-5 of OT (NUE, APR, CER), 6 of COT; documents 1 SOL-1, 2 OT-5 v1 (made from 1), 3 OT-5 v2, 4 of company 02.</summary>
    public DocumentoServicioTests()
    {
        BaseDatos.Nueva();
        // Ids follow insertion order: states 1–2 belong to solicitud, 3–5 to ot and 6 to
        // cotizacion. The transition row with origin 0 makes state 3 the starting state of subtype
        // 2. Catalogue 1 is of type Repuestos, 2 of Actividades and 3 of Equipos.
        BaseDatos.Sql(@"insert into doc_tipoDocumento (tipoDocumento, tipoDocumento_codigo, esSalida) values ('S', 'doc_documento_solicitud', 0), ('O', 'doc_documento_ot', 0), ('R', 'r', 0), ('C', 'doc_documento_cotizacion', 0), ('E', 'e', 0), ('Salida', 'doc_documento_salida', 1)
GO
insert into doc_subtipoDocumento (eid, id_tipoDocumento, subtipoDocumento_codigo) values ('01', 1, 'SOL'), ('01', 2, 'OTS'), ('01', 4, 'COT')
GO
insert into doc_estadoTipoDocumento (eid, estadoTipoDocumento, estadoTipoDocumento_codigo, id_tipoDocumento, orden) values ('01', 'Nueva', 'NUE', 1, 1), ('01', 'Cerrada', 'CER', 1, 9),
  ('01', 'Nueva', 'NUE', 2, 1), ('01', 'Aprobada', 'APR', 2, 2), ('01', 'Cerrada', 'CER', 2, 9), ('01', 'Nueva', 'NUE', 4, 1)
GO
insert into doc_estadoTipoDocumento_subtipoDocumento (eid, id_subtipoDocumento, id_estadoTipoDocumento, [id_estadoTipoDocumento.destino]) values ('01', 2, 3, 4), ('01', 2, 0, 3), ('01', 2, 4, 5)
GO
insert into doc_motivoestado (eid, motivoestado, motivoestado_codigo, id_estadoTipoDocumento) values ('01', 'Por el cliente', 'CLI', 4)
GO
insert into ter_tercero (eid, tercero, email) values ('01', 'Cliente SA', 'cliente@p.co')
GO
insert into doc_documento (eid, id_subtipoDocumento, id_estadoTipoDocumento, [id_tercero.cliente], prefijo, documento_numero, version, documento_codigo, id_documento) values
  ('01', 1, 1, 1, 'SOL', 1, 1, 'S1', 0), ('01', 2, 3, 1, 'OT', 5, 1, 'OT5', 1), ('01', 2, 3, 1, 'OT', 5, 2, 'OT5B', 0), ('02', 2, 3, 1, 'OT', 5, 3, 'X', 0)
GO
insert into cat_tipoCatalogo (tipoCatalogo, afectaInventario) values ('Equipos', 0), ('Repuestos', 1), ('Actividades', 0)
GO
insert into cat_catalogo (eid, catalogo, catalogo_codigo, id_tipoCatalogo) values ('01', 'Filtro', 'REP-1', 2), ('01', 'Mantenimiento', 'ACT-1', 3), ('01', 'Equipo', 'EQ-1', 1)");
    }

    private static IDocumentoServicio Servicio()
    {
        // A fresh service for user 1 in company 01 on every call.
        return FabricaDocumentos.obtenerDocumentoServicio(1, "01", "licencia");
    }

    [Fact]
    public void CambiarEstadoPorObjetoYPorCodigos()
    {
        // Switches on the mail notice for state 5 by giving an SMTP server and a sender.
        BaseDatos.Sql(@"insert into gen_config (eid, modulo, config, valor) values ('01', 'otros', 'smtp', '127.0.0.1'), ('01', 'otros', 'smtp_usuario', 'avisos@pruebas.co')
GO
insert into gen_envioCorreo (eid, id_estadoTipodocumento, estrategia, active) values ('01', 5, 1, 1)");
        IDocumentoServicio s = Servicio();
        doc_documento ot = new doc_documento(2, 1);
        string r = null;
        // Buzon.Recibir returns the mail captured while the change runs; document 2 moves to state
        // 5, the CER of ot.
        string correo = Buzon.Recibir(() => r = s.f_str_cambiarEstadoDocumento(ref ot, 5, new DateTime(2024, 5, 6), p_str_notas: "Terminada"));
        Assert.Equal("ok|2", r);
        // The recipients are the client's address and a second address.
        Assert.Contains("X-RcptTo: cliente@p.co, soporte@pruebas.co", correo);
        Assert.Contains("OT-5: Cerrada", correo);
        // The date passed becomes the document's closing date.
        Assert.Equal(new DateTime(2024, 5, 6), new doc_documento(2, 1).a_dat_fechaCierre_ff);
        Assert.Equal("5|0|Terminada", Fila("doc_documento_estadoTipoDocumento", "id_documento = 2", "id_estadoTipoDocumento, id_motivoestado, notas"));
        // Document 1, the solicitud that document 2 came from, also moves to its own CER state, 2.
        Assert.Equal("2", Fila("doc_documento", "id = 1", "id_estadoTipoDocumento"));

        int historico;
        // Code overload: prefix, number and version find document 2, APR names the target state
        // and CLI the motive. The id of the new history row comes back through out.
        Assert.Equal("ok|2", s.f_str_cambiarEstadoDocumento("OT", "5", "1", "Visto bueno", "APR", "", "CLI", null, out historico));
        Assert.Equal("4|1|Visto bueno", Fila("doc_documento_estadoTipoDocumento", "id = " + historico, "id_estadoTipoDocumento, id_motivoestado, notas"));
        // Each change adds one comment per affected document, and the motive name is appended in
        // brackets to the state name.
        Assert.Equal("2|Cerrada|Terminada;1|Cerrada|Terminada;2|Aprobada(Por el cliente)|Visto bueno", Fila("doc_documentoComentario", "", "id_documento, documentoComentario, comentario"));
        // With only a document code given, OT5B resolves to document 3.
        Assert.Equal("ok|3", s.f_str_cambiarEstadoDocumento("", "", "", "", "APR", "OT5B", "", null, out historico));
        Assert.Equal("4", Fila("doc_documento", "id = 3", "id_estadoTipoDocumento"));

        doc_documento nada = new doc_documento(99, 1);
        Assert.StartsWith("fallo|No existe el documento", s.f_str_cambiarEstadoDocumento(ref nada, 5, DateTime.MinValue));
        // State 6 belongs to quotes, so it is refused, and document 2 stays in state 4.
        Assert.StartsWith("fallo|El estado 6", s.f_str_cambiarEstadoDocumento(ref ot, 6, DateTime.MinValue));
        Assert.Equal("4", Fila("doc_documento", "id = 2", "id_estadoTipoDocumento"));
        Assert.StartsWith("fallo|No existe el estado XXX", s.f_str_cambiarEstadoDocumento("OT", "5", "", "", "XXX", "", "", null, out historico));
        Assert.StartsWith("fallo|No existe el motivo ZZZ", s.f_str_cambiarEstadoDocumento("OT", "5", "", "", "APR", "", "ZZZ", null, out historico));
        Assert.StartsWith("fallo|No existe el documento OT-77", s.f_str_cambiarEstadoDocumento("OT", "77", "", "", "APR", "", "", null, out historico));
        // After a failure the out history id is 0.
        Assert.Equal(0, historico);
    }

    [Fact]
    public void BuscarDocumento()
    {
        IDocumentoServicio s = Servicio();
        int id = -1;
        // Without a version, the highest version of OT 5 in company 01 wins: document 3.
        Assert.Equal("ok|3", s.f_str_buscarDocumento(ref id, "OT", "5", ""));
        Assert.Equal(3, id);
        Assert.Equal("ok|2", s.f_str_buscarDocumento(ref id, "OT", "5", "1"));
        // Version 3 exists only in company 02, so the lookup fails and resets the id to 0.
        Assert.StartsWith("fallo|", s.f_str_buscarDocumento(ref id, "OT", "5", "3"));
        Assert.Equal(0, id);
        // A number that is not numeric fails as well.
        Assert.StartsWith("fallo|", s.f_str_buscarDocumento(ref id, "OT", "cinco", ""));
        Assert.Equal("ok|2", s.f_str_buscarDocumentoXcod("OT5"));
        // X is the code of company 02's document, so it is not found from 01.
        Assert.StartsWith("fallo|", s.f_str_buscarDocumentoXcod("X"));
    }

    [Fact]
    public void SubtipoPorPerfil()
    {
        // Profile 3 has active ot subtypes 2 and 9, inactive subtype 7, and active cotizacion
        // subtypes 0 and 3. Profile 4 has a row only in company 02.
        BaseDatos.Sql(@"insert into doc_subtipoDocumento_perfil (eid, tabla, id_perfil, id_subtipoDocumento, active) values ('01', 'doc_documento.ot', 3, 2, 1), ('01', 'doc_documento.ot', 3, 9, 1),
  ('01', 'doc_documento.ot', 3, 7, 0), ('01', 'doc_documento.cotizacion', 3, 0, 1), ('01', 'doc_documento.cotizacion', 3, 3, 1), ('02', 'doc_documento.ot', 4, 2, 1)");
        IDocumentoServicio s = Servicio();
        Assert.Equal(2, s.f_int_obtenerSubtipoXUsuario(3, "doc_documento.ot"));
        // The inactive subtype 7 is left out of the list.
        Assert.Equal("2,9", s.f_str_obtenerSubtipoXPerfil(3, "doc_documento.ot"));
        // False for ot, which has two active subtypes; true for cotizacion, whose only nonzero
        // active subtype is 3.
        Assert.False(s.f_bol_subtipoconfigurdoXUsuario(3, "doc_documento.ot"));
        Assert.True(s.f_bol_subtipoconfigurdoXUsuario(3, "doc_documento.cotizacion"));
        Assert.Equal("3", s.f_str_obtenerSubtipoXPerfil(3, "doc_documento.cotizacion"));
        // Profile 4 has rows only in 02, so it gets 0 and an empty list here.
        Assert.Equal(0, s.f_int_obtenerSubtipoXUsuario(4, "doc_documento.ot"));
        Assert.Equal("", s.f_str_obtenerSubtipoXPerfil(4, "doc_documento.ot"));
    }

    [Fact]
    public void EstadosFlujosYPrioridades()
    {
        // Priorities 1 and 2 are the ALTA rows of types 1 and 2. Flows 1–4 follow the row order,
        // and flow 3 is inactive. Catalogues 1, 2 and 3 map to states 4, 5 and 6, and document 2
        // holds catalogues 1 and 3.
        BaseDatos.Sql(@"insert into doc_prioridadDocumento (eid, prioridadDocumento_codigo, id_tipoDocumento, tiempoRespuesta) values ('01', 'ALTA', 1, 4), ('01', 'ALTA', 2, 24)
GO
insert into doc_flujoDocumento (eid, [id_subtipoDocumento.origen], [id_estadoTipoDocumento.origen], [id_subtipoDocumento.destino], [id_estadoTipoDocumento.resultado], replicarItems, active) values
  ('01', 1, 1, 2, 2, 1, 1), ('01', 0, 0, 2, 0, 0, 1), ('01', 2, 4, 3, 0, 0, 0), ('01', 2, 5, 3, 0, 1, 1)
GO
insert into cat_catalogo_estadoTipoDocumento (eid, id_catalogo, id_estadoTipoDocumento) values ('01', 1, 4), ('01', 2, 5), ('01', 3, 6)
GO
insert into doc_itemDocumento (eid, id_documento, id_catalogo) values ('01', 2, 1), ('01', 2, 3)");
        IDocumentoServicio s = Servicio();
        // The ALTA of ot is id 2, not the solicitud row with the same code.
        doc_prioridadDocumento alta = s.f_obj_obtenerPrioridadDocumento("ALTA", enu_tipoDocumento.ot);
        Assert.Equal(2, alta.a_int_id);
        Assert.Null(s.f_obj_obtenerPrioridadDocumento("BAJA", enu_tipoDocumento.ot));
        DateTime ocho = new DateTime(2024, 5, 6, 8, 0, 0);
        // The deadline adds the 24 hours of priority 2, giving 8:00 the next day. An unknown
        // priority returns the date unchanged.
        Assert.Equal(ocho.AddDays(1), s.f_dat_obtenerFechaLimite(alta.a_int_id, ocho));
        Assert.Equal(ocho, s.f_dat_obtenerFechaLimite(99, ocho));

        // Subtype 3 has no transition rows, so it has no initial state.
        Assert.Equal(3, s.f_obj_obtenerEstadoInicial(2).a_int_id);
        Assert.Null(s.f_obj_obtenerEstadoInicial(3));
        // Flow 1 matches origin subtype 1 in state 1. Flow 2, whose origin is 0, is not returned
        // for state 2.
        doc_flujoDocumento flujo = s.f_obj_obtenerFlujoDocumentoXOrigen(1, 1, enu_tipoDocumento.ot);
        Assert.Equal("1|2|True", flujo.a_int_id + "|" + flujo.a_int_id_estadoTipoDocumento_resultado + "|" + flujo.a_bol_replicarItems);
        Assert.Null(s.f_obj_obtenerFlujoDocumentoXOrigen(1, 2, enu_tipoDocumento.ot));
        // Flow 3 is inactive, so origin subtype 2 towards quotes gives flow 4. No flow leads from
        // subtype 2 to ot.
        Assert.Equal(4, s.f_obj_obtenerFlujoDocumentoXSubtipoDocumentoOrigen(2, enu_tipoDocumento.cotizacion).a_int_id);
        Assert.Null(s.f_obj_obtenerFlujoDocumentoXSubtipoDocumentoOrigen(2, enu_tipoDocumento.ot));
        // Only flow 4 starts from a subtype of type 2.
        Assert.Equal(new[] { 4 }, s.f_jar_obtenerFlujosXTipoDocumento(2).Select(f => (int)f["id"]));
        // Type 1 yields only flow 1, from subtype 1 to subtype 2.
        Assert.Equal("1|2|4", string.Join("|", s.f_jar_obtenerFlujosXTipoDocumento(1).Select(f => f["id_subtipoDocumento_origen"] + "|" + f["id_subtipoDocumento_destino"] + "|" + f["doc_subtipoDocumento_destino_id_tipoDocumento"].ToString().Replace("2", "4"))));

        // Catalogues 1 and 2 map to states 4 (order 2) and 5 (order 9), and the higher order gives
        // 5.
        Assert.Equal(5, s.f_int_obtenerIdEstadoDocumentoXOrdenUltimoCatalogo(2, "[1, 2]"));
        // Entries may be objects with id_catalogo or bare ids. Catalogue 3 maps to state 6, which
        // belongs to quotes, and the result stays 4.
        Assert.Equal(4, s.f_int_obtenerIdEstadoDocumentoXOrdenUltimoCatalogo(2, "[{\"id_catalogo\": 1}, 3]"));
        // An empty list still yields 4, the same as for catalogues 1 and 3, which are document 2's
        // items.
        Assert.Equal(4, s.f_int_obtenerIdEstadoDocumentoXOrdenUltimoCatalogo(2, ""));
        // An unmapped catalogue, or an unknown document, gives 0.
        Assert.Equal(0, s.f_int_obtenerIdEstadoDocumentoXOrdenUltimoCatalogo(2, "[9]"));
        Assert.Equal(0, s.f_int_obtenerIdEstadoDocumentoXOrdenUltimoCatalogo(99, "[1]"));
    }

    [Fact]
    public void DocumentosAEnviarYASincronizar()
    {
        // Item 2 is inactive and item 3 sits on document 1. Integration point 8 is inactive and
        // point 9 is in company 02.
        BaseDatos.Sql(@"insert into doc_itemDocumento (eid, id_documento, id_catalogo, active) values ('01', 2, 1, 1), ('01', 3, 1, 0), ('01', 1, 1, 1), ('01', 3, 2, 1)
GO
insert into syn_puntoIntegracion_estadoTipoDocumento (eid, id_puntoIntegracion, id_estadoTipoDocumento, active) values ('01', 7, 3, 1), ('01', 8, 1, 0), ('02', 9, 3, 1)");
        IDocumentoServicio s = Servicio();
        DataSet d = s.f_dts_documentosAEnviar("OTS", "NUE");
        // Documents 2 and 3 are the NUE ot documents of 01; document 4 is in 02.
        Assert.Equal(new[] { 2, 3 }, d.Tables["doc_documento"].Rows.Cast<DataRow>().Select(r => (int)r["id"]));
        // Items 1 and 4 are the active items of those two documents.
        Assert.Equal(new[] { 1, 4 }, d.Tables["doc_itemDocumento"].Rows.Cast<DataRow>().Select(r => (int)r["id"]));
        Assert.Empty(s.f_dts_documentosAEnviar("OTS", "CER").Tables[0].Rows);
        Assert.Empty(s.f_dts_documentosAEnviar("NADA", "NUE").Tables[0].Rows);
        // Only point 7 applies, to the two documents in state 3.
        Assert.Equal(new[] { "2|7", "3|7" }, s.f_objV_obtenerDocumentosASincronizar().Select(x => x.id_documento + "|" + x.id_puntoIntegracion));
    }

    private static doc_itemDocumento Item(int catalogo, int documento = 2)
    {
        // The preset planned subtotal of 7 shows when the calculation leaves an item untouched.
        return new doc_itemDocumento(1) { a_int_id_catalogo = catalogo, a_int_id_documento = documento, a_dbl_cantidadPlaneado = 2, a_dbl_valorUnitarioPlaneado = 50, a_dbl_cantAuxiliar = 3,
            a_dbl_cantidadEjecutado = 1, a_dbl_valorUnitarioEjecutado = 1000, a_dbl_porcdto = 10, a_dbl_porciva = 19, a_dbl_subtotalPlaneado = 7 };
    }

    [Fact]
    public void SubtotalesDeUnItem()
    {
        // The new document takes id 5, and its cotizacion row turns on AIU with 10, 5 and 5
        // percent.
        BaseDatos.Sql(@"insert into doc_documento (eid, id_subtipoDocumento, id_estadoTipoDocumento) values ('01', 3, 6)
GO
insert into [doc_documento.cotizacion] (id, eid, esAIU, procentajeA, procentajeI, procentajeU) values (5, '01', 1, 10, 5, 5)");
        IDocumentoServicio s = Servicio();
        doc_itemDocumento i = Item(3);
        s.f_subtotales(ref i, 2);
        // Planned: 2 × 50 × auxiliary 3 = 300, less the 10 % discount of 30 = 270, 19 % tax 51.3,
        // total 321.3. Executed ignores the auxiliary quantity: 1 × 1000 = 1000, discount 100,
        // subtotal 900, tax 171, total 1071.
        Assert.Equal("270|30|51.3|321.3|900|100|171|1071", string.Join("|", i.a_dbl_subtotalPlaneado, i.a_dbl_dtoPlaneado, Math.Round(i.a_dbl_ivaPlaneado, 2), Math.Round(i.a_dbl_totalPlaneado, 2),
            i.a_dbl_subtotalEjecutado, i.a_dbl_dtoEjecutado, i.a_dbl_ivaEjecutado, i.a_dbl_totalEjecutado));
        i = Item(0);
        s.f_subtotales(ref i, 2);
        // Catalogue 0 leaves the preset 7 in place and the executed total at 0.
        Assert.Equal("7|0", i.a_dbl_subtotalPlaneado + "|" + i.a_dbl_totalEjecutado);
        i = Item(3, 5);
        s.f_subtotales(ref i, 4);
        // On the AIU quote, each total is the subtotal scaled by 1 + 0.10 + 0.05 + 0.05, with no
        // 19 % tax: 270 × 1.2 = 324 and 900 × 1.2 = 1080.
        Assert.Equal("270|324|1080", i.a_dbl_subtotalPlaneado + "|" + Math.Round(i.a_dbl_totalPlaneado, 2) + "|" + Math.Round(i.a_dbl_totalEjecutado, 2));

        BaseDatos.Sql("insert into gen_config (eid, modulo, config, valor) values ('01', 'ots', 'doc_ot_cargarentrega_acumulado', '0')");
        i = Item(1);
        s.f_subtotales(ref i, 6);
        // With this config row and the argument 6, catalogue 1 gives a planned subtotal of 45,
        // while the executed subtotal stays 900.
        Assert.Equal("45|900", i.a_dbl_subtotalPlaneado + "|" + i.a_dbl_subtotalEjecutado);
        i = Item(1);
        s.f_subtotales(ref i, 2);
        // With the argument 2, the same item gives 270, as catalogue 3 did.
        Assert.Equal(270, i.a_dbl_subtotalPlaneado);
    }

    private static doc_itemDocumento Ejecutado(int catalogo)
    {
        // Sets the executed figures, a planned unit price of 8 and a 40 % client share for the
        // preliquidation cases.
        return new doc_itemDocumento(1) { a_int_id_catalogo = catalogo, a_dbl_valorUnitarioPlaneado = 8, a_dbl_cantidadEjecutado = 3, a_dbl_valorUnitarioEjecutado = 10, a_dbl_costoEjecutado = 20,
            a_dbl_subtotalEjecutado = 30, a_dbl_ivaEjecutado = 5.7, a_dbl_totalEjecutado = 35.7, a_dbl_porcentajeCliente = 40 };
    }

    private static string Cifras(doc_itemDocumento i)
    {
        // Reads planned quantity, unit price, cost, subtotal and total, then executed quantity and
        // total.
        return string.Join("|", i.a_dbl_cantidadPlaneado, i.a_dbl_valorUnitarioPlaneado, i.a_dbl_costoPlaneado, Math.Round(i.a_dbl_subtotalPlaneado, 2), Math.Round(i.a_dbl_totalPlaneado, 2), i.a_dbl_cantidadEjecutado, i.a_dbl_totalEjecutado);
    }

    [Fact]
    public void ReplicarPlaneadosYEjecutados()
    {
        IDocumentoServicio s = Servicio();
        doc_itemDocumento i = Ejecutado(3);
        // The executed figures land in the planned fields (3, 10, 20, 30, 35.7), and the executed
        // ones are zeroed.
        s.f_actualizarEjecutadosYPlaneados(ref i, enu_replicarItems.planeadosAejecutados, 0, enu_tipoPreliquidacion.ninguna, 0, true);
        Assert.Equal("3|10|20|30|35.7|0|0", Cifras(i));
        i = Ejecutado(3);
        // The argument 2 doubles the planned unit price from 8 to 16, and the planned quantity
        // takes the executed 3. Cost, subtotal and total end at 0.
        s.f_actualizarEjecutadosYPlaneados(ref i, enu_replicarItems.ejecutadosAplaneados, 0, enu_tipoPreliquidacion.ninguna, 2, true);
        Assert.Equal("3|16|0|0|0|0|0", Cifras(i));
        i = Ejecutado(1);
        // For catalogue 1 with the argument 0, the same mode leaves a planned quantity of 0 and
        // the unit price of 8.
        s.f_actualizarEjecutadosYPlaneados(ref i, enu_replicarItems.ejecutadosAplaneados, 0, enu_tipoPreliquidacion.ninguna, 0, true);
        Assert.Equal("0|8|0|0|0|0|0", Cifras(i));
        i = Ejecutado(3);
        s.f_actualizarEjecutadosYPlaneados(ref i, enu_replicarItems.ejecutadosYplaneados, 0, enu_tipoPreliquidacion.ninguna, 0, true);
        // The executed quantity 3 and total 35.7 are kept, while the planned quantity is 0.
        Assert.Equal("0|8|0|0|0|3|35.7", Cifras(i));
        i = Ejecutado(2);
        s.f_actualizarEjecutadosYPlaneados(ref i, enu_replicarItems.ejecutadosYplaneados, enu_replicarItems.planeadosAejecutados, enu_tipoPreliquidacion.ninguna, 0, false);
        // For catalogue 2, with a second mode and the last flag false, the unit price 10, cost 20,
        // subtotal 30 and total 35.7 are copied, but the quantity stays 0.
        Assert.Equal("0|10|20|30|35.7|0|0", Cifras(i));
        i = Ejecutado(3);
        s.f_actualizarEjecutadosYPlaneados(ref i, enu_replicarItems.planeadosAejecutados, 0, enu_tipoPreliquidacion.cliente, 0, true);
        // Client preliquidation applies its 40 % share: 30 × 0.4 = 12 and 35.7 × 0.4 = 14.28,
        // while the cost of 20 is kept.
        Assert.Equal("3|10|20|12|14.28|0|0", Cifras(i));
        // Distributor and manufacturer scale subtotal and total by their own percentage.
        foreach (enu_tipoPreliquidacion t in new[] { enu_tipoPreliquidacion.distribuidor, enu_tipoPreliquidacion.fabricante })
        {
            i = Ejecutado(3);
            i.a_dbl_porcentajeDistribuidor = i.a_dbl_porcentajeFabricante = 50;
            s.f_actualizarEjecutadosYPlaneados(ref i, enu_replicarItems.planeadosAejecutados, 0, t, 0, true);
            // 30 × 0.5 = 15 and 35.7 × 0.5 = 17.85, and the cost ends at 0 here.
            Assert.Equal("3|10|0|15|17.85|0|0", Cifras(i));
        }
    }

    [Fact]
    public void AgregarDetallePlaneado()
    {
        // B1 exists in 02 (id 1) and in 01 (id 2), so the expected bodega 2 shows that the
        // company's own row is chosen.
        BaseDatos.Sql(@"insert into gen_bodega (eid, bodega_codigo) values ('02', 'B1'), ('01', 'B1')
GO
insert into doc_centroCosto (eid, centroCosto_codigo) values ('01', 'CC1')
GO
insert into gen_incoterm (eid, incoterm_codigo) values ('01', 'FOB')");
        // The same service object also implements IDocumentoDetallable.
        IDocumentoDetallable d = (IDocumentoDetallable)Servicio();
        Assert.Equal("", d.f_str_agregarDetalleDocumentoPlaneado("", "F-1", "REP-1", "OT-5", "B1", "CC1", "FOB", "urgente", "0", "0", false, true, 4, 25, 10, 19));
        // OT-5 resolves to document 2. 4 × 25 less 10 % = 90, tax 17.1, total 107.1, and the
        // second flag set esUrgente.
        Assert.Equal("2|1|Filtro|F-1|2|1|1|True|90|10|17.1|107.1", Fila("doc_itemDocumento", "", "id_documento, id_catalogo, itemDocumento, itemDocumento_codigo, id_bodega, id_centroCosto, id_incoterm, esUrgente, subtotalPlaneado, dtoPlaneado, round(ivaPlaneado, 2), round(totalPlaneado, 2)"));
    }

    [Fact]
    public void CambiarEstadoDelOrigenYReplicarItems()
    {
        // The flow goes from subtype 2 in state 3 to subtype 3, with result state 4 and
        // replication on. Document 2 has top-level item 1, item 2 as a child of 1, and inactive
        // item 3. The new quote, document 5, comes from document 2.
        BaseDatos.Sql(@"insert into doc_flujoDocumento (eid, [id_subtipoDocumento.origen], [id_estadoTipoDocumento.origen], [id_subtipoDocumento.destino], [id_estadoTipoDocumento.resultado], replicarItems) values ('01', 2, 3, 3, 4, 1)
GO
insert into doc_itemDocumento (eid, id_documento, id_catalogo, cantidadPlaneado, [id_itemDocumento.superior], active) values ('01', 2, 1, 2, 0, 1), ('01', 2, 2, 1, 1, 1), ('01', 2, 3, 1, 0, 0)
GO
insert into doc_documento (eid, id_subtipoDocumento, id_estadoTipoDocumento, id_documento) values ('01', 3, 6, 2)");
        // The origin, document 2, moves to the flow's result state with the notes given.
        Assert.Equal("", Documento.f_str_cambiarEstadoDocumentoyReplicarItems(new doc_documento(5, 1), "01", "01", "01", "licencia", 1, "Cotizada"));
        Assert.Equal("4", Fila("doc_documento", "id = 2", "id_estadoTipoDocumento"));
        Assert.Equal("4|Cotizada", Fila("doc_documento_estadoTipoDocumento", "id_documento = 2", "id_estadoTipoDocumento, notas"));
        // The copies get new ids 4 and 5, point back to items 1 and 2, and keep their quantities.
        // The child's superior is remapped from 1 to 4, and inactive item 3 is not copied.
        Assert.Equal("4|1|1|2|0;5|2|2|1|4", Fila("doc_itemDocumento", "id_documento = 5", "id, id_catalogo, id_itemDocumento, cantidadPlaneado, [id_itemDocumento.superior]"));
        // Document 3 has no origin, so the call returns an empty string.
        Assert.Equal("", Documento.f_str_cambiarEstadoDocumentoyReplicarItems(new doc_documento(3, 1), "01", "01", "01", "licencia", 1));
        // The origin is now in state 4, and no flow starts from that state.
        Assert.Equal("error_flujoDocumento", Documento.f_str_cambiarEstadoDocumentoyReplicarItems(new doc_documento(5, 1), "01", "01", "01", "licencia", 1));
    }

    [Fact]
    public void CamposYAtributosDeUnSubtipo()
    {
        // Placa is required and Color optional, both on subtype 2; Otro belongs to subtype 3.
        BaseDatos.Sql("insert into cat_atributo (eid, atributo, atributo_codigo, id_subtipoDocumento, requerido) values ('01', 'Placa', 'PLA', 2, 1), ('01', 'Color', 'COL', 2, 0), ('01', 'Otro', 'OTR', 3, 1)");
        IDocumentoServicio s = Servicio();
        JObject c = s.f_job_listarCamposXSubtipo(2, new List<KeyValuePair<string, string>>());
        // With no filter, every column comes back, and both attributes appear in insertion order.
        Assert.Contains("documento_codigo", c["campos"].Select(x => (string)x["columna"]));
        Assert.Equal(new[] { "PLA", "COL" }, c["atributos"].Select(x => (string)x["atributo_codigo"]));
        c = s.f_job_listarCamposXSubtipo(2, new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("columna", "email") });
        // A columna filter narrows only the fields; both attributes still come back.
        Assert.Equal("email|0|2", string.Join("|", c["campos"].Single()["columna"], c["campos"].Single()["requerido"], c["atributos"].Count()));
        c = s.f_job_listarCamposXSubtipo(2, new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("requerido", "1") });
        // A requerido filter applies to fields and attributes alike.
        Assert.Equal("id_sucursal|PLA", c["campos"].Single()["columna"] + "|" + c["atributos"].Single()["atributo_codigo"]);
        c = s.f_job_listarCamposXSubtipo(99, null);
        // An unknown subtype with a null filter gives two empty arrays.
        Assert.Equal("0|0", c["campos"].Count() + "|" + c["atributos"].Count());
    }
}
