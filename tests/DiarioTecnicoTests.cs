/*
 * Exercises the technician diary in five areas: technical reports for work orders through several
 * overloads, deliveries of order items, the client's services, the JSON report for the app, and
 * the configurable report sections. The constructor rebuilds the database with one work order,
 * OT-1, in state NUE, holding one item, and one technician. Each report is checked through three
 * things: its stored row, any state change of the order, and the scheduling rows it adds.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using Xunit;
using static BaseDatos;

public class DiarioTecnicoTests
{
    /// <summary>Order type 2 (subtype 1 OT, states 1 NUE and 2 APR); technician 1 ana of client 1; work order 1 OT-1 of client 1 in NUE with item 1.</summary>
    public DiarioTecnicoTests()
    {
        BaseDatos.Nueva();
        // The type id is set to 2 explicitly, so the OT subtype and states are attached to type 2.
        BaseDatos.Sql(@"insert into doc_tipoDocumento (id, tipoDocumento, tipoDocumento_codigo, esSalida) values (2, 'O', 'doc_documento_ot', 0)
GO
insert into doc_subtipoDocumento (eid, id_tipoDocumento, subtipoDocumento_codigo, prefijo) values ('01', 2, 'OT', 'OT')
GO
insert into doc_estadoTipoDocumento (eid, estadoTipoDocumento, estadoTipoDocumento_codigo, id_tipoDocumento, orden) values ('01', 'Nueva', 'NUE', 2, 1), ('01', 'Aprobada', 'APR', 2, 2)
GO
insert into seg_usuario (eid, usuario, id_perfil, [id_tercero.cliente]) values ('01', 'ana', 3, 1)
GO
insert into doc_documento (eid, id_subtipoDocumento, id_estadoTipoDocumento, [id_tercero.cliente], documento_codigo) values ('01', 1, 1, 1, 'OT-1')
GO
insert into [doc_documento.ot] (id, eid, id_sucursal, motivoServicio) values (1, '01', 1, 'No enciende')
GO
insert into doc_itemDocumento (eid, id_documento, cantidadPlaneado) values ('01', 1, 2)");
    }

    [Fact]
    public void ReportesDeCadaFamiliaYOrdenDesconocida()
    {
        IDiarioTecnico d = FabricaDiarioTecnico.f_obj_obtenerDiario(1, "01", "u");
        // Orders and technicians are both passed as ArrayLists of ids.
        ArrayList ots = new ArrayList { 1 }, tecnicos = new ArrayList { 1 };
        DateTime f = new DateTime(2024, 5, 2, 8, 0, 0);
        Assert.Equal("ok|1", d.f_str_crearReporteTecnico(ots, new ArrayList(), tecnicos, f, 2, "Cambio de filtro", "Limpiar", "Volver", true, false, "RT-1", "1", "c", "4.6", "-74"));
        // This overload stores an empty diagnosis, channel 0, no time control and the reminder
        // flag on.
        Assert.Equal("RT-1|Cambio de filtro||0|False|True", Fila("ort_reporteTecnico", "id = 1", "reporteTecnico_codigo, trabajos, diagnostico, id_canalAtencion, controlTiempos, recordarRecomendaciones"));
        // This first report leaves the order in state 1.
        Assert.Equal("1", Fila("doc_documento", "id = 1", "id_estadoTipoDocumento"));

        // Tuple overload: each pair is comment, then text. So cd goes to diagnosticoComentario and
        // Falla de bomba to diagnostico.
        Assert.Equal("ok|2", d.f_str_crearReporteTecnico(ots, new ArrayList(), tecnicos, f, 1, ("ct", "T"), ("cr", "R"), ("cd", "Falla de bomba"), ("cc", "C"), false, false, "RT-2", "2", "", "", "", true));
        Assert.Equal("Falla de bomba|cd|T|ct", Fila("ort_reporteTecnico", "id = 2", "diagnostico, diagnosticoComentario, trabajos, trabajosComentario"));
        // After this report the order moves to state 2, APR, which the first report did not do.
        Assert.Equal("2", Fila("doc_documento", "id = 1", "id_estadoTipoDocumento"));

        // The inline Base64 image is written out as a file, and the stored text points to that
        // file; channel 4 is kept.
        Assert.Equal("ok|3", d.f_str_crearReporteTecnicoServ(ots, new ArrayList(), tecnicos, f, 1, "<img src=\"data:image/png;base64,QUJD\">", "R", "C", false, false, "RT-3", "3", "", "", "", 4));
        Assert.Equal("ok|4", d.f_str_crearReporteTecnicoConControlTiempos(ots, new ArrayList(), new ArrayList(), f, 1, "T", "R", "C", false, false, "RT-4", "4", "", "", ""));
        // Report 4, made with time control and an empty technician list, has channel 0 and the
        // control flag on.
        Assert.Equal("4|False|<img src=\"texto_3_1.png\">;0|True|T", Fila("ort_reporteTecnico", "id > 2", "id_canalAtencion, controlTiempos, trabajos"));
        // The file is registered against the report table and report id 3.
        Assert.Equal("ort_reporteTecnico|3|texto_3_1.png", Fila("gen_archivo", "", "tabla, idObjeto, archivo"));
        // Every report added one scheduling row of type 6 for order 1 and user 1, including report
        // 4 with its empty technician list.
        Assert.Equal("1|1|6|1;1|1|6|2;1|1|6|3;1|1|6|4", Fila("ort_programacion", "", "[id_documento.ot], id_usuario, id_tipoProgramacion, id_reporteTecnico"));

        // An unknown order fails, and the report count stays at 4.
        Assert.Equal("fallo|La orden de trabajo 99 no existe", d.f_str_crearReporteTecnico(new ArrayList { 99 }, new ArrayList(), tecnicos, f, 1, "T", "R", "C", false, false, "RT-5", "5", "", "", "", 0, false));
        Assert.Equal("4", Fila("ort_reporteTecnico", "", "count(*)"));
    }

    [Fact]
    public void EntregasServiciosDelClienteYReporteApp()
    {
        IDiarioTecnico d = FabricaDiarioTecnico.f_obj_obtenerDiario(1, "01", "u");
        // Delivering 2 units of item 1 sets that item's executed quantity to 2.
        Assert.Equal("ok|1", d.f_str_entregarElementos(1, JArray.Parse("[{'id': 1, 'cantidad': 2}]")));
        Assert.Equal("2", Fila("doc_itemDocumento", "id = 1", "cantidadEjecutado"));
        // Item 1 is not part of order 2, so the delivery is refused.
        Assert.Equal("fallo|Elementos que no son de la orden 2", d.f_str_entregarElementos(2, JArray.Parse("[{'id': 1, 'cantidad': 5}]")));
        Assert.Equal("fallo|No hay elementos para entregar", d.f_str_entregarElementos(1, new JArray()));

        // Only OT-1 belongs to the user's client.
        Assert.Equal("OT-1", string.Join(",", d.f_dtt_serviciosCliente().Rows.Cast<DataRow>().Select(r => r["documento_codigo"])));

        Assert.Equal("ok|1", d.f_str_crearReporteTecnicoServ(new ArrayList { 1 }, new ArrayList(), new ArrayList { 1 }, DateTime.Today, 1, ("", "T"), ("", "R"), ("", "C"), false, false, "RT-1", "1", "", "", "", 2));
        JObject app = JObject.Parse(d.f_job_reporteApp(1));
        // The app JSON exposes the code, the works, the channel, and the scheduling rows keyed by
        // the order id column.
        Assert.Equal("RT-1|T|2|1", app["codigo"] + "|" + app["trabajos"] + "|" + app["canal"] + "|" + app["programacion"][0]["id_documento.ot"]);
        // An unknown report returns a plain failure string instead of JSON.
        Assert.Equal("fallo|El reporte 9 no existe", d.f_job_reporteApp(9));

        // Without configuration there are four default sections; a gen_config row under module ort
        // replaces them.
        Assert.Equal("trabajos,recomendaciones,diagnostico,compromisos", d.f_str_seccionesReporte());
        BaseDatos.Sql("insert into gen_config (eid, modulo, config, valor) values ('01', 'ort', 'seccionesReporte', 'trabajos')");
        Assert.Equal("trabajos", d.f_str_seccionesReporte());
    }
}
