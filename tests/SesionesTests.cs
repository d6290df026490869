/*
 * Tests project work schedules, session groups, activity sessions and progress reports through
 * their factories, each test starting from the constructor's database. Proyecto seeds project 2
 * with one stage, one activity and two executors. Sessions then set the stage's and activity's
 * projected dates, and clash checks reject overlapping work for the same executor. Reports are
 * checked for overlap and for cost. Expected Fila strings separate rows with ';' and columns with
 * '|'.
 */
using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;
using static BaseDatos;

public class SesionesTests
{
    public SesionesTests()
    {
        BaseDatos.Nueva();
    }

    [Fact]
    public void HorarioDelProyectoGuardadoReemplazadoYQuitadoSinDias()
    {
        IHorarioTrabajoProyecto h = FabricaHorarioTrabajoProyecto.f_obj_horarioTrabajoProyecto(1, "01");
        // The first schedule for project 2 gets id 1.
        Assert.Equal("ok|1", h.f_str_crear_horarioTrabajoProyecto(2, "si", "si", "si", "si", "si", "no", "no", "no"));
        // A second call for the same project rewrites row 1 instead of adding a row.
        Assert.Equal("ok|1", h.f_str_crear_horarioTrabajoProyecto(2, "si", "no", "si", "no", "si", "si", "no", "si"));
        Assert.Equal("ok|2", h.f_str_crear_horarioTrabajoProyecto(3, "si", "no", "no", "no", "no", "no", "no", "no"));
        // Row 1 holds the day flags of the second call.
        Assert.Equal("2|si|no|si|no|si|si|no|si|True", Fila("pro_horarioProyecto", "id = 1", "[id_documento.proyecto], lunes, martes, miercoles, jueves, viernes, sabado, domingo, festivos, active"));
        Assert.Equal("3|si", h.f_dtt_consultar_horario_trabajo_proyecto("active = 1 and [id_documento.proyecto] = 3", "[id_documento.proyecto], lunes").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).Single());
        // Every day off: the schedule is dropped, and the next one for the project is a new row.
        Assert.Equal("ok|1", h.f_str_crear_horarioTrabajoProyecto(2, "no", "no", "no", "no", "no", "no", "no", "no"));
        Assert.Equal("False", Fila("pro_horarioProyecto", "id = 1", "active"));
        Assert.Equal("ok|3", h.f_str_crear_horarioTrabajoProyecto(2, "si", "no", "no", "no", "no", "no", "no", "no"));
    }

    [Fact]
    public void GrupoDeSesionesCreadoYEditado()
    {
        IGrupoSesion g = FabricaGrupoSesion.f_obtener_gruposesion(7, "01");
        Assert.Equal("ok|1", g.f_str_crear_gruposesion("Mañana", "M"));
        Assert.Equal("ok|2", g.f_str_crear_gruposesion("Tarde", "T"));
        // Editing returns the edited id, and the row keeps that id.
        Assert.Equal("ok|1", g.f_str_editar_gruposesion(1, "Madrugada", "MD"));
        // Created as the user, not as record 7 by user 1.
        Assert.Equal("7;7", Fila("pro_GrupoSesion", "", "id_usuarioModifico"));
        Assert.Equal("Madrugada|MD;Tarde|T", string.Join(";", g.f_str_consultar_gruposesion("", "GrupoSesion, GrupoSesion_codigo").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray))));
    }

    /// <summary>Project 2 with stage 1 (2024) holding activity 1; executors 1 ana (cost 10) and 2 luis (cost 20).</summary>
    private static void Proyecto()
    {
        // The stage has only planned dates; its projected dates are set by the sessions the tests
        // create.
        BaseDatos.Sql(@"insert into pro_etapa (eid, etapa, fechaInicioPlaneada_ff, fechaFinPlaneada_ff) values ('01', 'Obra', '2024-01-01 00:00:00', '2024-06-30 00:00:00')
GO
insert into doc_documento_proyecto_etapa (eid, [id_documento.proyecto], id_etapa) values ('01', 2, 1)
GO
insert into pro_actividad (eid, actividad, fechainicioPlaneada) values ('01', 'Muro', '2024-01-01 00:00:00')
GO
insert into pro_actividad_etapa (eid, id_etapa, id_actividad) values ('01', 1, 1)
GO
insert into pro_ejecutores (eid, id_usuario, ejecutores, costo) values ('01', 1, 'ana', 10), ('01', 2, 'luis', 20)");
    }

    private static string Filas(DataTable t)
    {
        // Joins the ids of a table's rows with ';', in the order returned.
        return string.Join(";", t.Rows.Cast<DataRow>().Select(r => r["id"]));
    }

    [Fact]
    public void SesionesDeEjecutoresCreadasCruzadasEditadasAsignadasYListadas()
    {
        Proyecto();
        ISesionActividad a = FabricaSesionActividad.f_obj_obtenerSesionActividad(1, "01");
        DateTime d = new DateTime(2024, 2, 1, 8, 0, 0);
        Func<string> etapa = () => { pro_etapa e = new pro_etapa(1, 1); return e.a_dat_fechaInicioProyectada_ff.ToString("MMdd HH") + "-" + e.a_dat_fechaFinProyectada_ff.ToString("MMdd HH"); };
        // Executor 1 works 2 hours from 08:00 on 2024-02-01.
        Assert.Equal("ok|1", a.f_str_crear_SesionActividad(1, 1, 0, 2, "", "S1", "d", d));
        // The stage ends when its last session ends, not when it starts.
        Assert.Equal("0201 08-0201 10", etapa());
        // Starting at 09:00 overlaps 08:00-10:00 for the same executor.
        Assert.Equal("Se cruzan sesiones para el ejecutor ana con sesion S1", a.f_str_crear_SesionActividad(1, 1, 0, 2, "", "S9", "", d.AddHours(1)));
        // With executor 0 the session clashes with nothing; it runs 08:00-11:00 on 2024-02-03 and
        // moves the stage's end there.
        Assert.Equal("ok|2", a.f_str_crear_SesionActividad(1, 0, 0, 3, "", "S2", "", d.AddDays(2)));
        Assert.Equal("0201 08-0203 11", etapa());
        // Executor luis joins work 1 as a copy row, leaves it free, and takes the free row again.
        Assert.Equal("ok|3", a.f_str_asignar_ejecutor_sesion(1, 2));
        Assert.Equal("ok|3", a.f_str_desasignar_ejecutor_sesion(1, 2));
        Assert.Equal("ok|1", a.f_str_asignar_ejecutor_sesion(1, 2));
        // Once executor 2 holds row 1, a second assignment overlaps that same work.
        Assert.StartsWith("Se cruzan sesiones para el ejecutor luis con sesion S1", a.f_str_asignar_ejecutor_sesion(1, 2));
        Assert.Equal("ok|3", a.f_str_desasignar_ejecutor_sesion(1, 2));
        // Moving work 1 moves each of its rows, the free one too.
        Assert.Equal("ok|", a.f_str_editar_sesionActividad(1, 1, 0, 0, 1, "", "S1b", "d1", d.AddDays(1)));
        // Rows 1 and 3 both moved to 2024-02-02 with duration 1 and the new name, while session 2
        // is untouched.
        Assert.Equal("1|1|S1b|1;2|0|S2|3;3|0|S1b|1", Fila("pro_SesionActividad", "", "id, id_ejecutores, SesionActividad, duracion"));
        Assert.Equal("1", Filas(a.f_dtt_sesionActividadXejecutores(1)));
        Assert.Equal("1;3;2", Filas(a.f_dtt_consultarSesionXidproyecto(2)));
        // The window from 2024-02-02 08:00 to 20:00 holds both rows of the moved work, which run
        // 08:00-09:00.
        Assert.Equal("1;3", Filas(a.f_dtt_proyectoSesionesXfecha(d.AddDays(1), d.AddDays(1.5), 2)));
        Assert.Equal("2", a.f_dtt_consultarProyectosXidsSesiones("1,2").Rows[0][0].ToString());
        // Only session 2 starts on or after 2024-02-03.
        Assert.Equal("2", Filas(a.f_dtt_consultar_sesionesXfechas("fecha_inicio >= '2024-02-03'")));
        // Toggling session 2 takes it out of the active list.
        Assert.Equal("ok|2", a.f_str_ActivarDesactivarSesionActividad(2));
        Assert.Equal("1;3", Filas(a.f_dtt_consultarSesionActividad("active = 1", "id")));
    }

    [Fact]
    public void SesionesQueTerminanALaVezSeCruzanYLasSeguidasNo()
    {
        Proyecto();
        ISesionActividad a = FabricaSesionActividad.f_obj_obtenerSesionActividad(1, "01");
        DateTime d = new DateTime(2024, 2, 1, 8, 0, 0);
        Assert.Equal("ok|1", a.f_str_crear_SesionActividad(1, 1, 0, 2, "", "S1", "", d));
        // From 07:00 for 3 hours, S2 ends at 10:00, together with S1, and clashes.
        Assert.Equal("Se cruzan sesiones para el ejecutor ana con sesion S1", a.f_str_crear_SesionActividad(1, 1, 0, 3, "", "S2", "", d.AddHours(-1)));
        // From 11:00, an hour after S1 ends, there is no clash.
        Assert.Equal("ok|2", a.f_str_crear_SesionActividad(1, 1, 0, 1, "", "S2", "", d.AddHours(3)));
        // S2 moved to start when S1 ends is allowed, as on creation; moved to end when S1 ends, it clashes.
        Assert.Equal("ok|", a.f_str_editar_sesionActividad(2, 1, 1, 0, 1, "", "S2", "", d.AddHours(2)));
        Assert.Equal("Se cruzan sesiones para el ejecutor ana", a.f_str_editar_sesionActividad(2, 1, 1, 0, 3, "", "S2", "", d.AddHours(-1)));
    }

    [Fact]
    public void FechasProyectadasDeLaActividadPorInicioYFinDeSusSesiones()
    {
        Proyecto();
        ISesionActividad a = FabricaSesionActividad.f_obj_obtenerSesionActividad(1, "01");
        DateTime d = new DateTime(2024, 2, 1, 8, 0, 0);
        Func<string> actividad = () => { pro_actividad p = new pro_actividad(1, 1); return p.a_dat_fechainicioProyectada.ToString("MMdd HH") + "-" + p.a_dat_fechaTerminacionProyectada.ToString("MMdd HH"); };
        // Sessions created out of the order of their dates: the first and last are taken by date.
        Assert.Equal("ok|1", a.f_str_crear_SesionActividad(1, 0, 0, 2, "", "S1", "", d.AddDays(2)));
        Assert.Equal("ok|2", a.f_str_crear_SesionActividad(1, 0, 0, 1, "", "S2", "", d));
        Assert.Equal("ok|3", a.f_str_crear_SesionActividad(1, 0, 0, 1, "", "S3", "", d.AddDays(1)));
        // S2 gives the earliest start, 2024-02-01 08:00, and S1 the latest end, 2024-02-03 10:00.
        Assert.Equal("0201 08-0203 10", actividad());
        // One that starts before all and ends after all moves both dates.
        Assert.Equal("ok|4", a.f_str_crear_SesionActividad(1, 0, 0, 100, "", "S4", "", d.AddDays(-1)));
        // S4 starts 2024-01-31 08:00 and lasts 100 hours, four days and four hours, so it ends
        // 2024-02-04 12:00.
        Assert.Equal("0131 08-0204 12", actividad());
    }

    [Fact]
    public void ReportesDeAvanceCreadosEditadosCruzadosCosteadosYEnBloque()
    {
        Proyecto();
        DateTime d = new DateTime(2024, 2, 1, 8, 0, 0);
        // An 8-hour session for executor 1 from 08:00 gives the reports below a session 1 to refer
        // to.
        Assert.Equal("ok|1", FabricaSesionActividad.f_obj_obtenerSesionActividad(1, "01").f_str_crear_SesionActividad(1, 1, 0, 8, "", "S1", "", d));
        IReporteActividad r = FabricaReporteActividad.f_obj_obtenerReporteActividad(1, "01");
        // Report 1 covers 08:00-10:00 with 30% progress.
        Assert.Equal("ok|1", r.f_str_crear_reporteActividad(1, 1, 1, 0, d, 2, "base", 30));
        // Validation is False only for a start inside report 1's span; a start at 10:00, where it
        // ends, and a first argument of 2 give True.
        Assert.Equal("False|True|True", r.f_str_validarReporteActividad(1, d.AddHours(1), 1) + "|" + r.f_str_validarReporteActividad(1, d.AddHours(2), 1) + "|" + r.f_str_validarReporteActividad(2, d, 1));
        // From 07:00 for 2 hours the report ends at 09:00, inside report 1.
        Assert.Equal("fallo|El reporte se cruza con otro del ejecutor", r.f_str_crear_reporteActividad(1, 1, 1, 0, d.AddHours(-1), 2, "", 0));
        Assert.Equal("ok|2", r.f_str_crear_reporteActividad(1, 1, 2, 0, d, 3, "luis", 10));
        // A report may move over its own old span.
        Assert.Equal("ok|1", r.f_str_editar_ReporteActividad(1, 1, 1, 1, 0, d.AddHours(1), 3, "muros", 50));
        Assert.Equal("muros|50", string.Join(";", r.t_dtt_consultarReporteActividad("id = 1", "texto, porcentajeAvance").Rows.Cast<DataRow>().Select(f => f[0] + "|" + f[1])));
        // Cost is hours times the executor's cost: report 1, now 3 hours at 10, gives 30, and
        // report 2, 3 hours at 20, gives 60, 90 in all.
        Assert.Equal(90, r.f_dbl_obtenerCostosReportes(2));
        Assert.Equal("ok|2", r.f_str_activarDesactivar_ReporteActividad(2, false));
        // With report 2 inactive, only report 1's 30 is left.
        Assert.Equal(30, r.f_dbl_obtenerCostosReportes(2));
        DataTable t = new DataTable();
        foreach (string c in "id_sesionActividad,id_ejecutores,id_sucursal,fechaInicio,duracion,texto,porcentajeAvance".Split(',')) t.Columns.Add(c, c == "fechaInicio" ? typeof(DateTime) : c == "texto" ? typeof(string) : typeof(double));
        t.Rows.Add(1, 2, 0, d.AddDays(1), 2, "a", 60);
        t.Rows.Add(1, 2, 0, d.AddDays(1).AddHours(1), 2, "b", 70);
        // Rows are numbered from 1; both use executor 2 on 2024-02-02, at 08:00-10:00 and
        // 09:00-11:00, so the second is rejected, and the retry below still gets ids 3 and 4.
        Assert.Equal("fallo|El reporte de la fila 2 se cruza con otro del ejecutor", r.f_crear_reporteXmultiple_sesiones(t));
        t.Rows[1]["id_ejecutores"] = 1;
        Assert.Equal("ok|3,4", r.f_crear_reporteXmultiple_sesiones(t));
        // Though the table has no activity column, both bulk rows are stored with activity 1.
        Assert.Equal("1|1|2;1|1|1", Fila("pro_reporteActividad", "id > 2", "id_actividad, id_sesionActividad, id_ejecutores"));
    }
}
