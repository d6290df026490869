/*
 * Tests contract handling through Contrato on a seeded company: JSON create and update,
 * usable-date arithmetic, bulk projection of periodic visits from plan models, generation of
 * visits by date and by horometer, schedule adjustment and automatic programming. Each test writes
 * visit details with Detalle and calls a Contrato method. It then reads cnt_visitaFija back
 * through Visitas as date/tempario/horometer texts and compares them with hand-computed sequences.
 * Bulk projection finishes in the background, so those tests poll the database and the log folder
 * before asserting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using renrevan.Modelos.Contratos;
using Xunit;

/// <summary>
/// Contracts and their visits, on a company "01" with a supplier, a contract for the
/// first half of 2025, equipment S1 (model with horometer, 1000 h read on 2025-01-01), S2 and S3
/// (model without), the temparios 10 (every 250 h) and 11 (every 30 days) on both models, usable
/// days Monday to Friday and a holiday on Monday 2025-02-17.
/// </summary>
public class ContratoTests
{
    /// <summary>
    /// Company id used by every seed row and call.
    /// </summary>
    private const string Eid = "01";

    /// <summary>
    /// The seeds rely on fresh ids: contract C-1 is 1, the supplier is tercero 1, and S1, S2 and S3
    /// are equipment 1, 2 and 3 in branches 3, 3 and 4, which the later filters on id_equipo and
    /// id_sucursal depend on.
    /// </summary>
    public ContratoTests()
    {
        BaseDatos.Nueva();
        BaseDatos.Sql(@"insert into gen_config (eid, modulo, config, valor) values ('01', 'con', 'diasDisponiblesCysara', '1,2,3,4,5')
GO
insert into gen_config (eid, modulo, config, valor) values ('01', 'ots', 'horaInicioLaboralPlaneacion', '08:00')
GO
insert into gen_config (eid, modulo, config, valor) values ('01', 'ots', 'horaFinLaboralPlaneacion', '17:00')
GO
insert into ter_tercero (eid, tercero_nit) values ('01', '900')
GO
insert into cnt_contrato (eid, numero, fechaInicio_ff, fechaFin_ff) values ('01', 'C-1', '2025-01-01', '2025-06-30')
GO
insert into cat_catalogo (id, eid, catalogo, codigoInventario) values (10, '01', 'Cada 250 h', 'MP250'), (11, '01', 'Mensual', 'MP30'), (20, '01', 'Modelo con horometro', 'MOD-H'), (21, '01', 'Modelo', 'MOD')
GO
insert into [cat_catalogo.tempario] (id, eid, periodoDias, periodoHoras, esCiclico, incluirMenores, duracionEstimada, modoAjuste) values (10, '01', 0, 250, 1, 0, 4, 0), (11, '01', 30, 0, 1, 0, 2, 0)
GO
insert into [cat_catalogo.equipo] (id, eid, manejaHorometro) values (20, '01', 1), (21, '01', 0)
GO
insert into cat_catalogo_equipo_catalogo_tempario (eid, [id_catalogo.equipo], [id_catalogo.tempario]) values ('01', 20, 10), ('01', 20, 11), ('01', 21, 11)
GO
insert into equ_estadoEquipo (eid, estadoEquipo, activo) values ('01', 'Operativo', 1)
GO
insert into equ_equipo (eid, equipo_serial, [id_catalogo.equipo], id_sucursal, id_estadoEquipo, horometroActual, ultimaLectura_fh) values ('01', 'S1', 20, 3, 1, 1000, '2025-01-01'), ('01', 'S2', 21, 3, 1, 500, null), ('01', 'S3', 21, 4, 1, 0, null)
GO
insert into gen_diaFestivo (eid, fecha_ff) values ('01', '2025-02-17')");
    }

    /// <summary>
    /// Parses with the invariant culture so the ISO texts read the same even while a test runs
    /// under es-CO.
    /// </summary>
    private static DateTime D(string fecha) { return DateTime.Parse(fecha, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Inserts a visit detail of contract 1 starting 2025-01-01 and returns its id through max(id);
    /// the test comments read frequency 2 as monthly and 1 as weekly, with cadaN as the step and
    /// dia as the day.
    /// </summary>
    private static int Detalle(int frecuencia, double cadaN, int dia, int diaHabil, int estrategia, bool porTrabajo, int aproximarA)
    {
        BaseDatos.Sql($"insert into cnt_contratoDetalleVisita (eid, id_contrato, fecha_ff, frecuencia, cadaN, dia, diaHabil, estrategia, porTrabajo, aproximarA) values ('01', 1, '2025-01-01', {frecuencia}, {cadaN}, {dia}, {diaHabil}, {estrategia}, {(porTrabajo ? 1 : 0)}, {aproximarA})");
        return Convert.ToInt32(tablas.f_dtt_ejecutarcomando("select max(id) from cnt_contratoDetalleVisita").Rows[0][0]);
    }

    /// <summary>
    /// Each equipment gets an average of 10, the "10 h a day" that the horometer figures below are
    /// built on.
    /// </summary>
    private static DataTable Equipos(params int[] ids)
    {
        DataTable t = new DataTable();
        t.Columns.Add("id_equipo", typeof(int));
        t.Columns.Add("promedio", typeof(double));
        foreach (int id in ids) t.Rows.Add(id, 10);
        return t;
    }

    /// <summary>The visits that meet filtro, in date order, as "MM-dd/tempario/horometro".</summary>
    private static List<string> Visitas(string filtro)
    {
        return tablas.f_dtt_ejecutarcomando("select fecha_ff, [id_catalogo.tempario] t, horometro from cnt_visitaFija where " + filtro + " order by fecha_ff, id").Rows.Cast<DataRow>()
            .Select(r => Convert.ToDateTime(r["fecha_ff"]).ToString("MM-dd") + "/" + r["t"] + "/" + Convert.ToDouble(r["horometro"])).ToList();
    }

    [Fact]
    public void ContratoDesdeJSON_CrearYActualizar()
    {
        Contrato c = new Contrato(Eid, "licencia", 1);
        // C-1 already holds id 1, so the new contract is 2, and the out object carries that id.
        Assert.Equal("ok|2", c.f_str_crearContrato(JObject.Parse("{numero:'C-2', fechaInicio_ff:'2025-03-01', fechaFin_ff:'2026-02-28'}"), out cnt_contrato nuevo));
        Assert.Equal(2, nuevo.a_int_id);
        // A missing end date fails schema validation, and the message has no "fallo|" prefix.
        Assert.StartsWith("schema|Es requerido el campo fechaFin_ff", c.f_str_crearContrato(JObject.Parse("{numero:'C-3', fechaInicio_ff:'2025-03-01'}"), out _));

        cnt_contrato cargado = new cnt_contrato(2, 1);
        // The update finds the contract by numero and sends only fechaFin_ff; the reload shows the
        // start date kept.
        Assert.Equal("ok|2", ((IContrato)c).f_str_actualizarContrato(JObject.Parse("{numero:'C-2', fechaFin_ff:'2026-06-30'}"), ref cargado));
        cargado = new cnt_contrato(2, 1);
        Assert.Equal(new[] { D("2025-03-01"), D("2026-06-30") }, new[] { cargado.a_dat_fechaInicio_ff, cargado.a_dat_fechaFin_ff });
        // An unknown number is reported as an error instead of creating a contract.
        Assert.Equal("error|No existe contrato con número: C-9", ((IContrato)c).f_str_actualizarContrato(JObject.Parse("{numero:'C-9'}"), ref cargado));
    }

    [Fact]
    public void FechaHabil_AdelanteAtrasYCalendario()
    {
        // Saturday 15 Feb: forwards skips Sunday and the Monday holiday, backwards lands on Friday.
        Assert.Equal(D("2025-02-18"), Contrato.f_dat_fechaHabil(D("2025-02-15"), 1, "1,2,3,4,5"));
        // Mode 2 searches backwards from Saturday and lands on Friday 14.
        Assert.Equal(D("2025-02-14"), Contrato.f_dat_fechaHabil(D("2025-02-15"), 2, "1,2,3,4,5"));
        // Mode 0 returns the date unchanged, even on a Saturday.
        Assert.Equal(D("2025-02-15"), Contrato.f_dat_fechaHabil(D("2025-02-15"), 0, "1,2,3,4,5"));
        // With true, the holiday Monday 17 goes back to Friday 14.
        Assert.Equal(D("2025-02-14"), Contrato.f_dat_ubicarFechaHabil(D("2025-02-17"), true, "1,2,3,4,5"));
        // With every weekday usable and false, Sunday 16 stays put.
        Assert.Equal(D("2025-02-16"), Contrato.f_dat_ubicarFechaHabil(D("2025-02-16"), false, "0,1,2,3,4,5,6"));
    }

    [Fact]
    public async Task ProyectarVisitasPeriodicas_SemanalEnDomingoYMensualSinFestivos()
    {
        // Clearing the log folder first lets the Assert.Single below count only this run's file.
        string carpetaLog = System.IO.Path.Combine("plantillas", "logs", "f_insertarVisitasPeriodicasMasivamente");
        if (System.IO.Directory.Exists(carpetaLog)) System.IO.Directory.Delete(carpetaLog, true);
        Contrato c = new Contrato(Eid, "licencia", 1);
        // The S2 plan is weekly on calendar Sundays ('C'), the S3 plan is monthly on Mondays with
        // 'S' and Estrategia 3, and the S9 plan names equipment that does not exist.
        List<LogProyeccionVisitasPeriodicas> log = await c.f_proyectarVisitasPeriodicas(new List<ProyectarVisitaPeriodicaModelo>
        {
            new ProyectarVisitaPeriodicaModelo { NumeroContrato = "C-1", SerialEquipo = "S2", CodigoInventarioCatalogo = "MP30", TipoPeriodo = 'S', Periodo = 1, NitTercero = "900", FechaInicial = D("2025-03-01"), FechaFinal = D("2025-03-31"), DiaHabil = 'C', Dia = "Domingo" },
            new ProyectarVisitaPeriodicaModelo { NumeroContrato = "C-1", SerialEquipo = "S3", CodigoInventarioCatalogo = "MP30", TipoPeriodo = 'M', Periodo = 1, NitTercero = "900", FechaInicial = D("2025-01-20"), FechaFinal = D("2025-04-30"), DiaHabil = 'S', Dia = "Lunes", Estrategia = 3 },
            new ProyectarVisitaPeriodicaModelo { NumeroContrato = "C-1", SerialEquipo = "S9", CodigoInventarioCatalogo = "MP30", TipoPeriodo = 'M', Periodo = 1, NitTercero = "900", FechaInicial = D("2025-01-20"), DiaHabil = 'S', Dia = "Lunes" },
        });
        var e = Assert.Single(log);
        // Only the bad plan is logged; the third model is reported at position 4, so positions run
        // two ahead of the list index.
        Assert.Equal((4, "No existe el equipo con equipo_serial [S9]"), (e.posicion, e.mensaje));

        // Visits are written after the call returns, so this waits up to about 10 s for the 5 + 4
        // expected rows.
        for (int i = 0; i < 100 && tablas.f_dtt_ejecutarcomando("select id from cnt_visitaFija").Rows.Count < 9; i++) await Task.Delay(100);
        for (int i = 0; i < 50 && !(System.IO.Directory.Exists(carpetaLog) && System.IO.Directory.GetFiles(carpetaLog).Length > 0); i++) await Task.Delay(100);
        // Gives the log writer time to finish the file before it is read.
        await Task.Delay(200);
        // The log file records the ids of the inserted visits.
        Assert.Contains("id_visita = ", System.IO.File.ReadAllText(Assert.Single(System.IO.Directory.GetFiles(carpetaLog))));
        // Sundays (Domingo is 7) on the calendar; third Mondays, the holiday moved to Tuesday.
        Assert.Equal(new[] { "03-02/11/0", "03-09/11/0", "03-16/11/0", "03-23/11/0", "03-30/11/0" }, Visitas("esPorTrabajo = 0 and id_contratoEquipo = (select id from cnt_contratoEquipo where id_equipo = 2)"));
        // The first S3 visit falls on the start date itself, 20 January.
        Assert.Equal(new[] { "01-20/11/0", "02-18/11/0", "03-17/11/0", "04-21/11/0" }, Visitas("esPorTrabajo = 0 and id_contratoEquipo = (select id from cnt_contratoEquipo where id_equipo = 3)"));

        // A new plan for the same equipment and tempario replaces the earlier one from its start.
        Assert.Empty(await new Contrato(Eid, "licencia", 1).f_proyectarVisitasPeriodicas(new List<ProyectarVisitaPeriodicaModelo> { new ProyectarVisitaPeriodicaModelo { NumeroContrato = "C-1", SerialEquipo = "S2", CodigoInventarioCatalogo = "MP30", TipoPeriodo = 'S', Periodo = 1, NitTercero = "900", FechaInicial = D("2025-03-15"), FechaFinal = D("2025-03-31"), DiaHabil = 'C', Dia = "Sabado" } }));
        // Waits for the replacement plan's last Saturday, 29 March, to appear.
        for (int i = 0; i < 100 && tablas.f_dtt_ejecutarcomando("select id from cnt_visitaFija where fecha_ff like '2025-03-29%'").Rows.Count == 0; i++) await Task.Delay(100);
        // Visits before 15 March (2 and 9) stay, and the Sundays 16, 23 and 30 give way to the
        // Saturdays 15, 22 and 29.
        Assert.Equal(new[] { "03-02/11/0", "03-09/11/0", "03-15/11/0", "03-22/11/0", "03-29/11/0" }, Visitas("id_contratoEquipo = (select id from cnt_contratoEquipo where id_equipo = 2)"));
        // Only one configuration of S2 stays active after the replacement.
        Assert.Equal(1, tablas.f_dtt_ejecutarcomando("select id from cnt_configContrato where active = 1 and id_contratoEquipo = (select id from cnt_contratoEquipo where id_equipo = 2)").Rows.Count);

        // Two plans of one batch link S1 to C-2 once; a plan with an unknown day or supplier changes nothing.
        BaseDatos.Sql("insert into cnt_contrato (eid, numero, fechaInicio_ff, fechaFin_ff) values ('01', 'C-2', '2025-01-01', '2025-12-31')");
        // The items are two temparios for S1 on C-2, S2 with the misspelled day "Lunez", and S3
        // with the unknown supplier 999.
        log = await new Contrato(Eid, "licencia", 1).f_proyectarVisitasPeriodicas(new List<ProyectarVisitaPeriodicaModelo>
        {
            new ProyectarVisitaPeriodicaModelo { NumeroContrato = "C-2", SerialEquipo = "S1", CodigoInventarioCatalogo = "MP30", TipoPeriodo = 'M', Periodo = 1, NitTercero = "900", FechaInicial = D("2025-01-20"), FechaFinal = D("2025-02-28"), DiaHabil = 'C', Dia = "Lunes" },
            new ProyectarVisitaPeriodicaModelo { NumeroContrato = "C-2", SerialEquipo = "S1", CodigoInventarioCatalogo = "MP250", TipoPeriodo = 'M', Periodo = 1, NitTercero = "900", FechaInicial = D("2025-01-20"), FechaFinal = D("2025-02-28"), DiaHabil = 'C', Dia = "Lunes" },
            new ProyectarVisitaPeriodicaModelo { NumeroContrato = "C-2", SerialEquipo = "S2", CodigoInventarioCatalogo = "MP30", TipoPeriodo = 'M', Periodo = 1, NitTercero = "900", FechaInicial = D("2025-01-20"), DiaHabil = 'C', Dia = "Lunez" },
            new ProyectarVisitaPeriodicaModelo { NumeroContrato = "C-1", SerialEquipo = "S3", CodigoInventarioCatalogo = "MP30", TipoPeriodo = 'M', Periodo = 1, NitTercero = "999", FechaInicial = D("2025-03-01"), DiaHabil = 'C', Dia = "Lunes" },
        });
        // The third and fourth models fail, at positions 4 and 5.
        Assert.Equal(new[] { 4, 5 }, log.Select(x => x.posicion));
        // Contract 2 gets one equipment link, equipment 1, despite two plans for it.
        Assert.Equal("1", BaseDatos.Tabla(tablas.f_dtt_ejecutarcomando("select id_equipo from cnt_contratoEquipo where id_contrato = 2")));
        // The rejected S3 plan left its earlier visits untouched.
        Assert.Equal(new[] { "01-20/11/0", "02-18/11/0", "03-17/11/0", "04-21/11/0" }, Visitas("id_contratoEquipo = (select id from cnt_contratoEquipo where id_equipo = 3)"));
        Assert.Equal(1, tablas.f_dtt_ejecutarcomando("select id from cnt_configContrato where active = 1 and id_contratoEquipo = (select id from cnt_contratoEquipo where id_equipo = 3)").Rows.Count);
        // Waits for one log file per call, so background writing ends before the test does.
        for (int i = 0; i < 50 && System.IO.Directory.GetFiles(carpetaLog).Length < 3; i++) await Task.Delay(100);
    }

    [Fact]
    public async Task GenerarVisitas_PeriodicasYPorHorometroAcercadas()
    {
        // Monthly on the 10th for tempario 11, plus tempario 10 every 250 h at 10 h a day from the
        // reading of 1000 h on 1 Jan; visits by work within 5 days of a periodic one move onto it.
        int detalle = Detalle(2, 1, 10, 0, 0, true, 5);
        // The by-work temparios: tempario 10 for equipment 1, with no earlier visit date.
        DataTable temparios = new DataTable();
        foreach (string col in new[] { "id", "id_equipo", "periodoDias", "periodoHoras", "esCiclico", "modoAjuste" }) temparios.Columns.Add(col, typeof(int));
        temparios.Columns.Add("incluirMenores", typeof(bool));
        temparios.Columns.Add("ultimo", typeof(DateTime));
        temparios.Rows.Add(10, 1, 0, 250, 1, 0, false, DBNull.Value);
        Contrato c = new Contrato(Eid, "licencia", 1);
        // An empty string means success; 11 is the periodic tempario.
        Assert.Equal("", c.f_str_generarVisitas(new cnt_contratoDetalleVisita(detalle, 1), 11, Equipos(1), temparios, true, -1, D("2025-01-01"), Eid, Eid, "licencia", false, 1));

        // Each periodic horometer adds 10 per day since the previous visit, starting from the 1000
        // reading: 10 Feb is 1000 + 31 × 10 = 1310.
        Assert.Equal(new[] { "01-10/11/1000", "02-10/11/1310", "03-10/11/1590", "04-10/11/1900", "05-10/11/2200", "06-10/11/2510" }, Visitas("esPorTrabajo = 0"));
        // 250 h at 10 h a day is 25 days: 1 Jan, 26 Jan, 20 Feb, 17 Mar, then 11 Apr moves one day
        // onto 10 Apr and 6 May moves onto 10 May. 31 May is still 25 days after 6 May, so a moved
        // visit does not shift later ones, and 20 July would fall past the contract end.
        Assert.Equal(new[] { "01-01/10/1000", "01-26/10/1250", "02-20/10/1500", "03-17/10/1750", "04-10/10/2000", "05-10/10/2250", "05-31/10/2500", "06-25/10/2750" }, Visitas("esPorTrabajo = 1"));
        // Generating also links contract 1 to S1's branch 3.
        Assert.Equal(1, tablas.f_dtt_ejecutarcomando("select id from cnt_contrato_sucursal where id_contrato = 1 and id_sucursal = 3").Rows.Count);

        // Tempario 10 counts only hours and S2 has no horometer: nothing to project by work, and the call ends.
        temparios.Rows[0]["id_equipo"] = 2;
        // Runs on a pool thread so a hang fails after 20 s instead of blocking the run.
        Task<string> t = Task.Run(() => c.f_str_generarVisitas(new cnt_contratoDetalleVisita(Detalle(0, 1, 1, 0, 0, true, 0), 1), 0, Equipos(2), temparios, true, -1, D("2025-01-01"), Eid, Eid, "licencia", false, 1));
        Assert.Same(t, await Task.WhenAny(t, Task.Delay(20000)));
        Assert.Equal("", await t);
    }

    [Fact]
    public void AjustarCronograma_RespetaVisitasConOrdenYCorridasYRecalculaManuales()
    {
        // Every 4 weeks on Monday; the visit of 3 Feb holds a work order and the one of 3 Mar
        // holds one and was moved to 5 Mar; a manual visit on 11 Mar.
        int detalle = Detalle(1, 4, 1, 0, 0, false, 0);
        Contrato c = new Contrato(Eid, "licencia", 1);
        // An empty temparios table means no visits by work.
        Assert.Equal("", c.f_str_generarVisitas(new cnt_contratoDetalleVisita(detalle, 1), 11, Equipos(1), new DataTable(), true, -1, D("2025-01-01"), Eid, Eid, "licencia", false, 1));
        // The order on 3 Feb stays, the visit of 3 Mar gets an order and moves to 5 Mar with its
        // original date recorded as a shift, and a manual visit with detail 0 is added on 11 Mar.
        BaseDatos.Sql(@"update cnt_visitaFija set [id_documento.ot] = 7 where fecha_ff like '2025-02-03%'
GO
update cnt_visitaFija set [id_documento.ot] = 8, fecha_ff = '2025-03-05' where fecha_ff like '2025-03-03%'
GO
insert into cnt_corrimientoVisitaFija (eid, id_visitaFija, fechaOriginal_ff) select '01', id, '2025-03-03' from cnt_visitaFija where [id_documento.ot] = 8
GO
insert into cnt_visitaFija (eid, id_contratoEquipo, id_contratoDetalleVisita, [id_catalogo.tempario], fecha_ff, horometro, esPorTrabajo) values ('01', 1, 0, 11, '2025-03-11', 0, 0)");

        Contrato.s_ajustarCronograma(new cnt_contratoEquipo(1, 1), 1, true, -1, "licencia", Eid, Eid, Eid);
        // The chain adds 28 × 10 = 280 from 1000, and the visit moved to 5 Mar keeps its 3 Mar
        // value of 1560. The manual visit is recomputed from the 1 Jan reading: 1000 + 69 days ×
        // 10 = 1690.
        Assert.Equal(new[] { "01-06/11/1000", "02-03/11/1280", "03-05/11/1560", "03-11/11/1690", "03-31/11/1840", "04-28/11/2120", "05-26/11/2400", "06-23/11/2680" }, Visitas("id_contratoEquipo = 1"));

        // A renewal (position 1) leaves no flag behind: the next adjustment links the branch S1 moved to.
        BaseDatos.Sql("update equ_equipo set id_sucursal = 5 where id = 1");
        Contrato.s_ajustarCronograma(new cnt_contratoEquipo(1, 1), 1, true, 1, "licencia", Eid, Eid, Eid);
        Contrato.s_ajustarCronograma(new cnt_contratoEquipo(1, 1), 1, true, -1, "licencia", Eid, Eid, Eid);
        // Branch 5 is linked exactly once after the two adjustments.
        Assert.Equal(1, tablas.f_dtt_ejecutarcomando("select id from cnt_contrato_sucursal where id_sucursal = 5").Rows.Count);
    }

    [Fact]
    public void GenerarVisitas_DiaDelMesYDomingo()
    {
        // Monthly on the 31st from 10 Feb, monthly on the 30th from 31 Jan, weekly on Sunday (7)
        // from Tuesday 10 June.
        int d31 = Detalle(2, 1, 31, 0, 0, false, 0), d30 = Detalle(2, 1, 30, 0, 0, false, 0), d7 = Detalle(1, 1, 7, 0, 0, false, 0);
        Contrato c = new Contrato(Eid, "licencia", 1);
        // The 31st clamps to 28 Feb and returns to the 31st in March, so clamping is per month and
        // not carried forward.
        Assert.Equal("", c.f_str_generarVisitas(new cnt_contratoDetalleVisita(d31, 1) { a_dat_fecha_ff = D("2025-02-10") }, 11, Equipos(2), new DataTable(), true, -1, D("2025-01-01"), Eid, Eid, "licencia", false, 1));
        Assert.Equal("", c.f_str_generarVisitas(new cnt_contratoDetalleVisita(d30, 1) { a_dat_fecha_ff = D("2025-01-31") }, 11, Equipos(3), new DataTable(), true, -1, D("2025-01-01"), Eid, Eid, "licencia", false, 1));
        Assert.Equal("", c.f_str_generarVisitas(new cnt_contratoDetalleVisita(d7, 1) { a_dat_fecha_ff = D("2025-06-10") }, 11, Equipos(1), new DataTable(), true, -1, D("2025-01-01"), Eid, Eid, "licencia", false, 1));

        Assert.Equal(new[] { "02-28/11/0", "03-31/11/0", "04-30/11/0", "05-31/11/0", "06-30/11/0" }, Visitas("id_contratoDetalleVisita = " + d31));
        // From 31 Jan the 30th of January is already past, so the first visit is 28 Feb.
        Assert.Equal(new[] { "02-28/11/0", "03-30/11/0", "04-30/11/0", "05-30/11/0", "06-30/11/0" }, Visitas("id_contratoDetalleVisita = " + d30));
        // The first Sunday after Tuesday 10 June is the 15th; S1's horometer starts at 1000 and
        // rises 7 × 10 per week.
        Assert.Equal(new[] { "06-15/11/1000", "06-22/11/1070", "06-29/11/1140" }, Visitas("id_contratoDetalleVisita = " + d7));
    }

    [Fact]
    public void ProgramacionAutomatica_ReparteVisitasPorMesYSaltaFestivos()
    {
        // The web application runs in a day/month culture, which the schedule's date texts assume.
        CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
        // Restored in finally so the culture does not leak into other tests on this thread.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("es-CO");
        try
        {
            BaseDatos.Sql("insert into gen_diaFestivo (eid, fecha_ff) values ('01', '2025-03-01')");
            // Frequency 0 with estrategia 6 is the automatic programming case.
            int detalle = Detalle(0, 1, 1, 0, 6, false, 0);
            Contrato c = new Contrato(Eid, "licencia", 1);
            Assert.Equal("", c.f_str_generarVisitas(new cnt_contratoDetalleVisita(detalle, 1), 0, Equipos(2, 3), new DataTable(), true, -1, D("2025-01-01"), Eid, Eid, "licencia", false, 1));

            // Tempario 11 (every 30 days) fits two equipment a month: both on the 1st, or the next free day.
            string[] mensual = { "01-01/11/0", "02-01/11/0", "03-02/11/0", "04-01/11/0", "05-01/11/0", "06-01/11/0" };
            // Only the holiday moves a visit, from 1 March to the 2nd; both equipment share every
            // date.
            Assert.Equal(mensual, Visitas("esPorTrabajo = 1 and id_contratoEquipo = 1"));
            Assert.Equal(mensual, Visitas("esPorTrabajo = 1 and id_contratoEquipo = 2"));
            BaseDatos.Sql("insert into cnt_contrato (eid, numero, fechaInicio_ff, fechaFin_ff) values ('01', 'C-2', '2025-01-01', '2025-12-31')");
            // Contract 2, with no equipment passed, answers ModelosNoConfiguradosContrato.
            Assert.Equal("ModelosNoConfiguradosContrato", Contrato.f_str_GenerarProgramacionAutomatica(new cnt_contratoDetalleVisita(detalle, 1) { a_int_id_contrato = 2 }, new cnt_contrato(2, 1), Equipos(), 1, Eid, "licencia"));

            // A visit that the database refuses is reported.
            BaseDatos.Sql("insert into cnt_contratoEquipo (eid, id_contrato, id_equipo, fecha_ff, promedio) values ('01', 2, 2, '2025-01-01', 10)\nGO\ncreate trigger lleno before insert on cnt_visitaFija begin select raise(abort, 'Agenda llena'); end");
            // The database error text is carried into the returned string.
            Assert.Contains("Agenda llena", Contrato.f_str_GenerarProgramacionAutomatica(new cnt_contratoDetalleVisita(detalle, 1) { a_int_id_contrato = 2 }, new cnt_contrato(2, 1), Equipos(2), 1, Eid, "licencia"));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = cultura;
        }
    }
}
