/*
 * Runs the activity-side services of project 2 against a fresh database for each test: activities
 * inside a stage, executors, the links between activities and stages, executors, quality items,
 * success factors, milestones and physical resources, and the physical resources themselves. Each
 * test builds a service through its factory with user 1 and company code "01". It then checks the
 * "ok|id" or failure string of each call and reads the resulting rows back. Several tests share
 * the rows written by the constructor and by Actividades, so those helpers must run before the
 * services that look up stages, activities or executors by name or code.
 */
using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;
using static BaseDatos;

public class ActividadTests
{
    /// <summary>
    /// d is the base date that every planned date in Crear is counted from in days; nada fills the
    /// date arguments the tests leave empty.
    /// </summary>
    private static readonly DateTime d = new DateTime(2024, 1, 1), nada = DateTime.MinValue;

    /// <summary>Project 2 with stage 1 (Jan-Jun 2024) and stage 2 (no activities, from March); user 1 ana.</summary>
    public ActividadTests()
    {
        // xUnit builds a new instance for each test, so each test starts from its own new database
        // and none sees another's rows.
        BaseDatos.Nueva();
        // GO splits the script into separate statements. Both stages are tied to project 2 through
        // doc_documento_proyecto_etapa, and the suggested-start checks depend on that link.
        BaseDatos.Sql(@"insert into pro_etapa (eid, etapa, fechaInicioPlaneada_ff, fechaFinPlaneada_ff) values ('01', 'Obra', '2024-01-01 00:00:00', '2024-06-30 00:00:00'), ('01', 'Cierre', '2024-03-01 00:00:00', '2024-06-30 00:00:00')
GO
insert into doc_documento_proyecto_etapa (eid, [id_documento.proyecto], id_etapa) values ('01', 2, 1), ('01', 2, 2)
GO
insert into seg_usuario (eid, usuario) values ('01', 'ana')");
    }

    /// <summary>
    /// Reads stage 1 back and renders its projected start and end as an MMdd pair. The assertions
    /// compare this pair to see how creating, editing or shrinking activities moves the projected
    /// range of the stage.
    /// </summary>
    private static string Etapa()
    {
        pro_etapa e = new pro_etapa(1, 1);
        return e.a_dat_fechaInicioProyectada_ff.ToString("MMdd") + "-" + e.a_dat_fechaFinProyectada_ff.ToString("MMdd");
    }

    /// <summary>
    /// The duration argument is derived as hasta minus desde, so Crear(a, "Excavar", 31, 40) sends
    /// a start 31 days after d, a duration of 9 and an end 40 days after d. The name goes in twice,
    /// which is why f_int_obtenerID can later find the activity by that same text.
    /// </summary>
    private static string Crear(IActividad a, string nombre, int desde, int hasta, int etapa = 1)
    {
        return a.f_str_CrearActividad(etapa, nombre, nombre, "", d.AddDays(desde), nada, nada, hasta - desde, d.AddDays(hasta), nada, nada);
    }

    [Fact]
    public void ActividadCreadaEnSuEtapaEditadaReplaneadaYDesactivada()
    {
        IActividad a = FabricaActividad.f_obj_crearActividad(1, "01");
        // The first activity in the new database gets id 1.
        Assert.Equal("ok|1", Crear(a, "Excavar", 31, 40));
        // After the first activity, the projected range of stage 1 is exactly that activity's days
        // 31 to 40 and not the stage's planned dates.
        Assert.Equal("0201-0210", Etapa());
        // A start 5 days before the stage's planned start is rejected with a bare message. The
        // reversed-dates rejection on the next line carries the fallo| prefix instead, so callers
        // see both shapes.
        Assert.Equal("La actividad no puede iniciar antes de la etapa", Crear(a, "Antes", -5, 10));
        Assert.Equal("fallo|Fecha  de Inicio mayor que Fin", Crear(a, "Al revés", 40, 31));
        // Muros ends 195 days after d, past the stage's planned end, and is still accepted. The
        // projected end on the next line widens to cover it.
        Assert.Equal("ok|2", Crear(a, "Muros", 60, 195));
        Assert.Equal("0201-0714", Etapa());
        // The expected strings join columns with | and rows with ;. Both new activities were
        // linked to stage 1 without any explicit call.
        Assert.Equal("1|1;1|2", Fila("pro_actividad_etapa", "", "id_etapa, id_actividad"));
        Assert.Equal(2, a.f_int_obtenerID("Muros"));

        // Moving Excavar to days 33 to 38 moves the projected start to the third and leaves the
        // end where Muros holds it.
        Assert.Equal("ok|1", a.f_str_EditarActividad(1, 1, "Excavar", "E", "", d.AddDays(33), nada, nada, 5, d.AddDays(38), nada, nada));
        Assert.Equal("0203-0714", Etapa());
        // Shrinking Muros to days 60 to 80 pulls the projected end back in. The range is
        // recomputed from the current activities, not only widened.
        Assert.Equal("ok|2", a.f_str_editaractividadPlaneadas(1, 2, d.AddDays(60), d.AddDays(80)));
        Assert.Equal("0203-0321", Etapa());
        // Stage 1's suggested start is the day after its latest activity ends: Muros ends on day
        // 80, so day 81 is suggested. Stage 2 has no activities and falls back to its own planned
        // start.
        Assert.Equal(d.AddDays(81).ToString(), a.f_str_obtener_fechaInicioSugerida(1));
        Assert.Equal(new DateTime(2024, 3, 1).ToString(), a.f_str_obtener_fechaInicioSugerida(2));

        IActividadPredecesora p = FabricaActividadPredecesora.f_obj_obtenerActividad_predecesora(1, "01");
        // Excavar (days 33 to 38) may precede Muros (days 60 to 80). The reverse link is refused
        // because Excavar starts before its would-be origin.
        Assert.Equal("ok|1", p.f_str_crear_actividadPredecesora("Excavar antes de Muros", "P1", 1, 2));
        Assert.Equal("fallo la actividad no puede iniciar antes que la actividad origen", p.f_str_crear_actividadPredecesora("Cruce", "P2", 2, 1));
        // Once the predecessor link exists, moving Muros to days 35 to 50 overlaps Excavar's days
        // 33 to 38 and the edit is refused.
        Assert.Equal("la actividad colisiona con actividades origen", a.f_str_EditarActividad(1, 2, "Muros", "M", "", d.AddDays(35), nada, nada, 5, d.AddDays(50), nada, nada));
        // Muros spanning all of Excavar collides too.
        Assert.Equal("la actividad colisiona con actividades origen", a.f_str_EditarActividad(1, 2, "Muros", "M", "", d.AddDays(30), nada, nada, 20, d.AddDays(50), nada, nada));

        // Activity 1 gets two active progress reports (30 and 60) and one inactive report (90).
        BaseDatos.Sql("insert into pro_reporteActividad (eid, id_actividad, porcentajeAvance, active) values ('01', 1, 30, 1), ('01', 1, 60, 1), ('01', 1, 90, 0)");
        // The avance column shows 60 for activity 1, so the inactive 90 is not counted. Muros has
        // no reports and shows 0.
        Assert.Equal("1|60;2|0", string.Join(";", a.f_dtt_ConsultarActividad("active = 1", "", "id").Rows.Cast<DataRow>().Select(r => r["id"] + "|" + r["avance"])));

        // Deactivating Muros also deletes its stage link and the predecessor link that named it,
        // so only Excavar's link row remains.
        Assert.Equal("ok|2", a.f_str_ActivarDesactivar(2, false));
        Assert.Equal("1|1", Fila("pro_actividad_etapa", "", "id_etapa, id_actividad"));
        Assert.Equal("", Fila("pro_actividadPredecesora", "", "id"));
    }

    [Fact]
    public void EjecutorCreadoEditadoAsignadoAUnProyectoYDesactivado()
    {
        IEjecutores e = FabricaEjecutores.f_obj_crearEjecutor(1, "01");
        // The user is given by name and stored as its seg_usuario id, which is 1 for ana, as the
        // row check below shows.
        Assert.Equal("ok|1", e.f_str_CrearEjecutor("ana", "E1", 10, "hora"));
        // Repeating the identical creation is refused.
        Assert.Equal("fallo|El Ejecutor ya existe", e.f_str_CrearEjecutor("ana", "E1", 10, "hora"));
        Assert.Equal("fallo|El usuario no existe", e.f_str_CrearEjecutor("nadie", "E2", 10, "hora"));
        Assert.Equal("ok|1", e.f_str_EditarEjecutor(1, "ana", "E2", 20, "dia"));
        Assert.Equal("1|ana|E2|20|dia", Fila("pro_ejecutores", "", "id_usuario, ejecutores, ejecutores_codigo, costo, unidadTiempo"));
        // The id lookup here goes by the code E2; ana is the executor's name.
        Assert.Equal(1, e.f_int_obtenerID("E2"));

        // Repeated assignments of the same pair follow the same pattern as the other link tables.
        // The second call deactivates the active row and returns its id 1, and the third inserts
        // row 2. f_str_EditarIntermedia(2) then leaves row 2 inactive too, as the two False rows
        // show.
        Assert.Equal("ok|1", e.f_str_AsignarProyecto(1, 2));
        Assert.Equal("ok|1", e.f_str_AsignarProyecto(1, 2));
        Assert.Equal("ok|2", e.f_str_AsignarProyecto(1, 2));
        Assert.Equal("ok|2", e.f_str_EditarIntermedia(2));
        Assert.Equal("2|1|False;2|1|False", Fila("doc_documento_proyecto_ejecutores", "", "[id_documento.proyecto], id_ejecutores, active"));
        // An unknown executor id fails before any assignment row is written.
        Assert.Equal("fallo|no existe el ejecutor", e.f_str_AsignarProyecto(9, 2));

        // Deactivating the executor sets its active flag to False and deletes all of its project
        // assignment rows.
        Assert.Equal("ok|1", e.f_str_Desactivar(1));
        Assert.Equal("False", Fila("pro_ejecutores", "", "active"));
        Assert.Equal("", Fila("doc_documento_proyecto_ejecutores", "", "id"));
    }

    /// <summary>Activities 1 Excavar (A1) and 2 Muros (A2) in stage 1 (code E1); executor 1 (code EJ1) of user 1.</summary>
    private static void Actividades()
    {
        // || concatenates text, so each stage's code becomes E followed by its id. The name and
        // code lookups below depend on these codes.
        BaseDatos.Sql(@"update pro_etapa set etapa_codigo = 'E' || id
GO
insert into pro_actividad (eid, actividad, actividad_codigo, fechainicioPlaneada, fechaTerminacionPlaneada) values ('01', 'Excavar', 'A1', '2024-02-01 00:00:00', '2024-02-10 00:00:00'), ('01', 'Muros', 'A2', '2024-03-01 00:00:00', '2024-03-20 00:00:00')
GO
insert into pro_ejecutores (eid, id_usuario, ejecutores, ejecutores_codigo) values ('01', 1, 'ana', 'EJ1')");
    }

    [Fact]
    public void ActividadEtapaPorNombresYPorIds()
    {
        Actividades();
        IActividadEtapa ae = FabricaActividadEtapa.f_obj_crearEtapa(1, "01");
        // The link is created from a description, a stage code and an activity name, and each
        // lookup failure names the missing side.
        Assert.Equal("ok|1", ae.f_str_CrearActividadEtapa("Excavar en obra", "E1", "Excavar"));
        Assert.Equal("fallo|La actividad no existe", ae.f_str_CrearActividadEtapa("x", "E1", "Nada"));
        Assert.Equal("fallo|La etapa no existe", ae.f_str_CrearActividadEtapa("x", "E9", "Excavar"));
        Assert.Equal("ok|2", ae.f_str_CrearActividadEtapaXids(2, 2));
        // The edit moves record 2 to stage 1, as the id_etapa column of the query shows. An
        // unknown record id gets the message about a missing stage or activity.
        Assert.Equal("ok|2", ae.f_str_EditarActividadEtapa(2, "Muros en cierre", 1, 2));
        Assert.Equal("fallo|NO existe la etapa  o la actividad", ae.f_str_EditarActividadEtapa(9, "", 1, 2));
        // The filter, column list and ordering go straight to the query, so id desc lists record 2
        // before record 1.
        Assert.Equal("1|Muros en cierre;1|Excavar en obra", Tabla(ae.f_dtt_ConsultarActividadEtapa("active = 1", "id_etapa, actividad_etapa", "id desc")));
    }

    [Fact]
    public void ActividadEjecutoresPorNombresPorIdsYDesactivados()
    {
        Actividades();
        IActividadEjecutores ae = FabricaActividadEjecutores.f_obj_crearActEjec(1, "01");
        // The arguments are a description, an activity name and an executor code. An unknown code
        // or name fails with its own message before anything is written.
        Assert.Equal("ok|1", ae.f_str_CrearActividadEjecutor("Excava", "Excavar", "EJ1"));
        Assert.Equal("fallo|El ejecutor no existe", ae.f_str_CrearActividadEjecutor("x", "Excavar", "EJ9"));
        Assert.Equal("fallo|La actividad no existe", ae.f_str_CrearActividadEjecutor("x", "Nada", "EJ1"));
        Assert.Equal("ok|2", ae.f_str_crearActividadEjecutorXnbActividad(1, "Muros"));
        // An active link for the same pair is reported without the ok| or fallo| prefix.
        Assert.Equal("registro ya creado", ae.f_str_crearActividadEjecutorXids(1, 2));
        Assert.Equal("ok|1", ae.f_str_EditarActividadEjecutor(1, "Excava y carga", 1, 1));
        Assert.Equal("ok|2", ae.f_str_activar_desactivar(2, 2, false));
        // After deactivation, the same pair can be created again as record 3. The duplicate check
        // therefore looks only at active rows.
        Assert.Equal("ok|3", ae.f_str_crearActividadEjecutorXids(1, 2));
        Assert.Equal("3|2|True;2|2|False;1|1|True", Tabla(ae.f_dtt_ConsultarActividadEjecutor("id_ejecutores = 1", "id, id_actividad, active", "id desc")));
    }

    [Fact]
    public void ActividadCalidadYFactorExitoSeDesactivanAlRepetirse()
    {
        Actividades();
        IActividadCalidad c = FabricaActividadCalidad.f_obj_obtener_actividad_calidad(1, "01");
        // The arguments are the text, the activity id and the quality id. The edit on the next
        // line changes the quality id from 7 to 8.
        Assert.Equal("ok|1", c.f_str_crear_actividad_calidad("Compactación", 1, 7));
        Assert.Equal("ok|1", c.f_str_editar_actividad_calidad(1, "Compactación 95%", 1, 8));
        // Creating a pair that already has an active row deactivates that row and returns its id
        // instead of inserting. The new text is not stored: the query still shows row 1 with its
        // edited text.
        Assert.Equal("ok|1", c.f_str_crear_actividad_calidad("otra vez", 1, 8));
        // With row 1 now inactive, the same pair inserts row 2.
        Assert.Equal("ok|2", c.f_str_crear_actividad_calidad("otra vez", 1, 8));
        Assert.Equal("ok|2", c.f_str_activar_desactivar_actividad_calidad(2, false));
        Assert.Equal("8|Compactación 95%|False;8|otra vez|False", Tabla(c.f_dtt_consultar_actividad_calidad("id_actividad = 1", "id_calidad, actividad_calidad, active")));

        IActividadFactorExito f = FabricaActividadFactorExito.f_ob_obtener_actividad_factor_exito(1, "01");
        Assert.Equal("ok|1", f.f_str_crear_actividad_factorexito("A tiempo", 1, 3));
        // The repeated pair deactivates row 1, and the next call turns it back on, which is why
        // the query shows a single active row.
        Assert.Equal("ok|1", f.f_str_crear_actividad_factorexito("A tiempo", 1, 3));
        Assert.Equal("ok|1", f.f_str_activar_desactivar_actividad_factorexito(1, true));
        Assert.Equal("3|A tiempo|True", Tabla(f.f_dtt_consultar_actividad_factorexito("id_actividad = 1", "id_factorexito, actividad_factorexito, active")));
    }

    [Fact]
    public void ActividadHitoYRecursoFisicoConsultadosConOrdenYCampos()
    {
        Actividades();
        IActividadHito h = FabricaActividadHito.f_obj_crearActividadHito(1, "01");
        // The arguments are the text, the milestone id and the activity id. Record 2 starts on
        // activity 2 and is moved to activity 1 by the edit.
        Assert.Equal("ok|1", h.f_str_CrearActividadHito("Entrega", 4, 1));
        Assert.Equal("ok|2", h.f_str_CrearActividadHito("Revisión", 5, 2));
        Assert.Equal("ok|2", h.f_str_EditarActividadHito(2, "Revisión final", 5, 1));
        Assert.Equal("fallo|NO existe el hito  o la actividad", h.f_str_EditarActividadHito(9, "", 5, 1));
        Assert.Equal("ok|1", h.f_str_activar_desactivarActividadHito(1, false));
        // The query does not filter on active by itself: the deactivated record 1 still appears,
        // after record 2 because of id desc.
        Assert.Equal("5|Revisión final;4|Entrega", Tabla(h.f_dtt_ConsultarActividadHito("id_actividad = 1", "id_hito, actividad_hito", "id desc")));

        IActividadRecursoFisico r = FabricaActividadRecursoFisico.f_obj_crearActRecu(1, "01");
        // The edits pass the resource and activity ids as strings, and a pairing that does not
        // exist (resource 6 with activity 2) fails before any update.
        Assert.Equal("ok|1", r.f_str_CrearDuracion("Grúa", "3 días", 2, 6, 1));
        Assert.Equal("ok|1", r.f_str_EditarDuracion(1, "Grúa", "5 días", 1, "6", "1"));
        Assert.Equal("ok|1", r.f_str_EditarDuracion(1, "Grúa torre", "5 días", 1, "6", "1"));
        Assert.Equal("Grúa torre", Fila("pro_actividad_recursoFisico", "id = 1", "actividad_recursoFisico"));
        // The pairing 6/1 exists but record 9 does not: the failed update is reported.
        Assert.Equal("fallo|No existe el registro 0 en pro_actividad_recursoFisico", r.f_str_EditarDuracion(9, "Grúa", "5 días", 1, "6", "1"));
        Assert.Equal("fallo|NO existe el recurso o la actividad", r.f_str_EditarDuracion(1, "Grúa", "5 días", 1, "6", "2"));
        // Repeating pair 6/1 deactivates record 1 and returns its id. The following call inserts
        // record 2. Record 1 keeps its old "5 días", so the repeat did not write its duration.
        Assert.Equal("ok|1", r.f_str_CrearDuracion("Grúa", "1 día", 1, 6, 1));
        Assert.Equal("ok|2", r.f_str_CrearDuracion("Grúa", "1 día", 1, 6, 1));
        Assert.Equal("2|1 día|True;1|5 días|False", Tabla(r.f_dtt_ConsultarDuracion("id_recursoFisico = 6", "id, duracion, active", "id desc")));
    }

    [Fact]
    public void RecursoFisicoCreadoAsignadoYDesactivado()
    {
        // Equipment with serial S-1 and catalogue 4 exists so the resource below can be tied to it
        // by serial.
        BaseDatos.Sql("insert into equ_equipo (eid, equipo_serial, [id_catalogo.equipo]) values ('01', 'S-1', 4)");
        IRecursoFisico r = FabricaRecursoFisico.f_obj_crearRecursofisico(1, "01");
        // With the flag true, the serial must match a piece of equipment. With false and an empty
        // serial, no equipment is looked up.
        Assert.Equal("ok|1", r.f_str_CrearRecursoFisico("Grúa", "G1", 50, "hora", true, "S-1", "INV-9"));
        Assert.Equal("fallo|El recurso ya existe", r.f_str_CrearRecursoFisico("Grúa 2", "G1", 50, "hora", true, "S-1", ""));
        Assert.Equal("fallo|El equipo no existe", r.f_str_CrearRecursoFisico("Grúa 3", "G3", 50, "hora", true, "S-9", ""));
        Assert.Equal("ok|2", r.f_str_CrearRecursoFisico("Andamio", "AN", 5, "dia", false, "", ""));
        Assert.Equal("ok|2", r.f_str_EditarRecursoFisico(2, "Andamio alto", "AN", 6, "dia", false, "", "3"));
        // Grúa shows id_equipo 1 and id_catalogo 4, matching the S-1 equipment row. Andamio has no
        // equipment, shows 0, and carries the catalogue 3 passed to its edit. Ordering by code
        // puts AN first.
        Assert.Equal("AN|Andamio alto|6|0|3;G1|Grúa|50|1|4", Tabla(r.f_dtt_ConsultarRecursoFisico("", "recursoFisico_codigo, recursoFisico, costo, id_equipo, id_catalogo", "recursoFisico_codigo")));

        // The same repeat pattern: the second call deactivates row 1, the third inserts row 2, and
        // the query shows False then True.
        Assert.Equal("ok|1", r.f_str_AsignarProyecto(1, 2));
        Assert.Equal("ok|1", r.f_str_AsignarProyecto(1, 2));
        Assert.Equal("ok|2", r.f_str_AsignarProyecto(1, 2));
        Assert.Equal("fallo|no existe el recurso", r.f_str_AsignarProyecto(9, 2));
        Assert.Equal("2|1|False;2|1|True", Tabla(r.f_dtt_consultarasignado("", "[id_documento.proyecto], id_recursoFisico, active", "id")));

        // An activity link for resource 1 is inserted directly so the test can show that
        // deactivating the resource deletes it.
        BaseDatos.Sql("insert into pro_actividad_recursoFisico (eid, id_recursoFisico, id_actividad) values ('01', 1, 1)");
        Assert.Equal("ok|1", r.f_str_Desactivar(1));
        Assert.Equal("fallo|El recurso no existe", r.f_str_Desactivar(9));
        Assert.Equal("False", Fila("pro_recursoFisico", "id = 1", "active"));
        Assert.Equal("", Fila("pro_actividad_recursoFisico", "", "id"));
    }
}
