/*
 * Exercises project documents and their stages through the objects that FabricaDocumentos and
 * FabricaProyectoEtapa return, against the database prepared in the constructor before every test.
 * Each test creates or seeds projects, then calls the create, edit, link, inherit and stage
 * methods. It checks the returned 'ok|id' or 'fallo|message' strings and the stored rows, read
 * back with Fila or the entity classes. Expected Fila strings separate rows with ';' and columns
 * with '|'. Stage calls take the project id as their last argument, so they need a project
 * document such as the one ProyectoPRY1 inserts.
 */
using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;
using static BaseDatos;

public class ProyectoTests
{
    /// <summary>
    /// Dates shared by every test: 2024-01-01, 2024-03-01, 2024-06-30 and DateTime.MinValue. The
    /// first and third bound the project ProyectoPRY1 inserts, so stage dates outside them are
    /// rejected, and MinValue is passed for stage dates left unset.
    /// </summary>
    private static readonly DateTime ene = new DateTime(2024, 1, 1), mar = new DateTime(2024, 3, 1), jun = new DateTime(2024, 6, 30), nada = DateTime.MinValue;

    /// <summary>Subtype 17 is the projects' (type 10), first state 1 NUE; priority 2 ALTA of projects; client 1 C1, user 1's own;
    /// document 1 SOL-7. ProyectoPRY1 adds project 2 PRY-1 (Jan-Jun 2024).</summary>
    public ProyectoTests()
    {
        // xUnit builds a new instance of the class for each Fact, so this setup runs before every
        // test and each one starts from the same seed rows.
        BaseDatos.Nueva();
        // The two transition rows of subtype 17 go from state 0 to 1 and from 1 to 2; the first
        // supplies a new project's initial state, and deleting it makes creation fail. ALTA exists
        // for type 4 and type 10, and projects get the second row, id 2.
        BaseDatos.Sql(@"insert into doc_subtipoDocumento (id, eid, id_tipoDocumento, subtipoDocumento_codigo) values (1, '01', 1, 'SOL'), (17, '01', 10, 'PRY')
GO
insert into doc_estadoTipoDocumento (eid, estadoTipoDocumento, estadoTipoDocumento_codigo, id_tipoDocumento, orden) values ('01', 'Nuevo', 'NUE', 10, 1), ('01', 'En curso', 'CUR', 10, 2)
GO
insert into doc_estadoTipoDocumento_subtipoDocumento (eid, id_subtipoDocumento, id_estadoTipoDocumento, [id_estadoTipoDocumento.destino]) values ('01', 17, 0, 1), ('01', 17, 1, 2)
GO
insert into doc_prioridadDocumento (eid, prioridadDocumento_codigo, id_tipoDocumento, tiempoRespuesta) values ('01', 'ALTA', 4, 4), ('01', 'ALTA', 10, 24)
GO
insert into ter_tercero (eid, tercero, tercero_codigo) values ('01', 'Cliente SA', 'C1')
GO
insert into seg_usuario (eid, usuario, [id_tercero.cliente]) values ('01', 'ana', 1)
GO
insert into doc_documento (eid, id_subtipoDocumento, prefijo, documento_numero, version) values ('01', 1, 'SOL', 7, 1)");
    }

    private static IDocumentoProyecto Proyecto()
    {
        // Every seed row uses eid '01', the same value passed here.
        return FabricaDocumentos.obtenerproyecto(1, "01", "licencia");
    }

    private static void ProyectoPRY1()
    {
        // The detail row's id is written as 2 and must match the doc_documento row inserted just
        // before, which takes 2 because the seed document holds 1; no id_documento is set, so the
        // parent reads back empty.
        BaseDatos.Sql(@"insert into doc_documento (eid, id_subtipoDocumento, prefijo, documento_numero, version) values ('01', 17, 'PRY', 1, 1)
GO
insert into [doc_documento.proyecto] (id, eid, nombre, fechaInicioEstimada_ff, fechaFinEstimada_ff) values (2, '01', 'Planta', '2024-01-01 00:00:00', '2024-06-30 00:00:00')");
    }

    [Fact]
    public void ProyectoCreadoEditadoHijoConsultadoYConEtapasHeredadas()
    {
        IDocumentoProyecto p = Proyecto();
        // Parent SOL-7 resolves to document 1, priority ALTA to id 2 and client C1 to 1; the new
        // project gets id 2, number 1 under prefix PRY and initial state 1.
        Assert.Equal("ok|2", p.f_str_creardocumentoproyecto("SOL-7", "PRY", ene, ene.AddDays(3), "ALTA", "C1", "P1", "Planta", ene, jun, "Nueva planta", 1000));
        // With empty parent, priority and client, the expected row has parent 0 and priority 0 but
        // client 1, the client of user 1, and number 2 under the same prefix.
        Assert.Equal("ok|3", p.f_str_creardocumentoproyecto("", "PRY", ene, ene, "", "", "P2", "Bodega", ene, jun, "", 500));
        Assert.Equal("PRY|1|1|1|2|1|1|P1|Planta|Nueva planta|1000;PRY|2|1|1|0|1|0|P2|Bodega||500", Fila("view_doc_documento_proyecto", "",
            "prefijo, documento_numero, version, id_estadoTipoDocumento, id_prioridadDocumento, [id_tercero.cliente], id_documento, documento_codigo, nombre, descripcion, presupuesto"));
        doc_documento_proyecto planta = new doc_documento_proyecto(2, 1);
        // The second date argument is stored as the suggested date, and the pair after the name as
        // the estimated start and end.
        Assert.Equal(ene.AddDays(3) + "|" + ene + "|" + jun, planta.a_dat_fechaSugerida_fh + "|" + planta.a_dat_fechaInicioEstimada_ff + "|" + planta.a_dat_fechaFinEstimada_ff);
        // Each creation also records one state row, state 1, for the new document.
        Assert.Equal("2|1;3|1", Fila("doc_documento_estadoTipoDocumento", "", "id_documento, id_estadoTipoDocumento"));

        // PRY-2 (id 3) gets PRY-1 (id 2) as its parent, and the child's id is returned.
        Assert.Equal("ok|3", p.f_str_definirProyecto("PRY", 2, "PRY", 1));
        // Changing the prefix to OBR renumbers the project as OBR-1 and the empty parent clears
        // its link, so PRY-1 no longer resolves.
        Assert.Equal("ok|2", p.f_str_editardocumentoproyecto(2, "", "OBR", ene, ene, "ALTA", "C1", "P1", "Planta norte", ene, jun, "Ampliada", 2000));
        Assert.Equal("OBR|1|0|Planta norte|2000", Fila("view_doc_documento_proyecto", "id = 2", "prefijo, documento_numero, id_documento, nombre, presupuesto"));
        Assert.Equal("Planta norte", p.f_dtt_obtenerProyecto("OBR", 1).Rows[0]["nombre"]);
        Assert.Equal(0, p.f_dtt_obtenerProyecto("PRY", 1).Rows.Count);
        Assert.Equal("3", Fila("view_doc_documento_proyecto", "id_documento = 2", "id"));
        Assert.Equal("3", string.Join(";", p.f_dtt_ConsultarProyecto("id_documento = 2", "id").Rows.Cast<DataRow>().Select(r => r["id"])));
        // Codes resolve by prefix and number: PRY-2 is the second project created, id 3, and an
        // unknown code gives 0 instead of a failure.
        Assert.Equal(3, ((InterpreteId)p).f_int_obtenerID("PRY-2"));
        Assert.Equal(0, ((InterpreteId)p).f_int_obtenerID("PRY-9"));

        IProyectoEtapa e = FabricaProyectoEtapa.f_obj_obtenerEtapa(1, "01");
        // Stage 1 is given completion 100 and real dates; stage 2 gets MinValue for its real
        // dates.
        e.f_str_crearEtapa("Diseño", "E1", "Planos", ene, ene, ene, mar, mar, mar, 1, 100, 30, 600, 2);
        e.f_str_crearEtapa("Obra", "E2", "Muros", mar, mar, nada, jun, jun, nada, 2, 0, 70, 1400, 2);
        // Stages 1 and 2 of project 2 are copied into project 3, whose id is returned.
        Assert.Equal("ok|3", p.f_str_heredar_etapas(3, new[] { "1", "2" }));
        // The copies get new ids 3 and 4 and keep name, code, order and budget, but stage 1's
        // completion falls from 100 to 0.
        Assert.Equal("3|Diseño|E1|1|0|30|600;4|Obra|E2|2|0|70|1400", Fila("pro_etapa", "id in (select id_etapa from doc_documento_proyecto_etapa where [id_documento.proyecto] = 3)", "id, etapa, etapa_codigo, orden, completado, porcentajePresupuesto, valorPresupuesto"));
        pro_etapa copia = new pro_etapa(3, 1);
        // The copy keeps the planned span 2024-01-01 to 2024-03-01, while both real dates come
        // back as MinValue.
        Assert.Equal(ene + "|" + mar + "|" + nada + "|" + nada, copia.a_dat_fechaInicioPlaneada_ff + "|" + copia.a_dat_fechaFinPlaneada_ff + "|" + copia.a_dat_fechaInicioReal_ff + "|" + copia.a_dat_fechaFinReal_ff);
    }

    [Fact]
    public void ProyectoDesconocidoOMalFormado()
    {
        IDocumentoProyecto p = Proyecto();
        ProyectoPRY1();
        // The estimated start 2024-06-30 is after the end 2024-01-01.
        Assert.Equal("fallo|La fecha de inicio es mayor que la de fin", p.f_str_creardocumentoproyecto("", "PRY", ene, ene, "", "", "P", "X", jun, ene, "", 0));
        Assert.Equal("fallo|El documento SOL-99 no puede ser el padre del proyecto", p.f_str_creardocumentoproyecto("SOL-99", "PRY", ene, ene, "", "", "P", "X", ene, jun, "", 0));
        // Id 1 is the seeded SOL-7 document, which has no project row, so it is reported as
        // unknown.
        Assert.Equal("fallo|No existe el proyecto 1", p.f_str_editardocumentoproyecto(1, "", "SOL", ene, ene, "", "", "", "X", ene, jun, "", 0));
        // Project 2 is PRY-1, so this asks it to be its own parent.
        Assert.StartsWith("fallo|El documento PRY-1 no puede", p.f_str_editardocumentoproyecto(2, "PRY-1", "PRY", ene, ene, "", "", "", "X", ene, jun, "", 0));
        Assert.Equal("fallo|No existe el proyecto PRY-99", p.f_str_definirProyecto("PRY", 99, "SOL", 7));
        Assert.Equal("fallo|No existe el proyecto SOL-7", p.f_str_definirProyecto("SOL", 7, "PRY", 1));
        Assert.StartsWith("fallo|El documento PRY-1 no puede", p.f_str_definirProyecto("PRY", 1, "PRY", 1));
        Assert.Equal("fallo|No existe el proyecto 9", p.f_str_heredar_etapas(9, new[] { "1" }));
        // Stage ids arrive as strings; a non-numeric one is reported as an unknown stage.
        Assert.Equal("fallo|No existe la etapa x", p.f_str_heredar_etapas(2, new[] { "x" }));
        BaseDatos.Sql("delete from doc_estadoTipoDocumento_subtipoDocumento");
        // With no transitions left there is no initial state, and creation fails.
        Assert.Equal("fallo|No hay estado inicial para los proyectos", p.f_str_creardocumentoproyecto("", "PRY", ene, ene, "", "", "P", "X", ene, jun, "", 0));
        // None of the failed calls added a document: only the seed document and PRY-1 remain.
        Assert.Equal("1;2", Fila("doc_documento", "", "id"));
        // PRY-1 keeps its empty parent and its name after the failed edits.
        Assert.Equal("|Planta", Fila("view_doc_documento_proyecto", "", "id_documento, nombre"));
    }

    [Fact]
    public void EtapaCreadaEditadaIniciadaTerminadaDeterminadaYDesactivada()
    {
        ProyectoPRY1();
        IProyectoEtapa e = FabricaProyectoEtapa.f_obj_obtenerEtapa(1, "01");
        // With no stages yet, the suggestion for project 2 is the project's start, 2024-01-01.
        Assert.Equal(ene.ToString(), e.f_str_obtener_fecha_sugerida(2));
        Assert.Equal("ok|1", e.f_str_crearEtapa("Diseño", "E1", "Planos", ene, ene, nada, mar, mar, nada, 1, 0, 30, 300, 2));
        Assert.Equal("ok|2", e.f_str_crearEtapa("Obra", "E2", "Muros", mar, mar, nada, jun.AddDays(-30), jun.AddDays(-30), nada, 2, 0, 70, 700, 2));
        // The suggestion is the day after the latest stage end: stage 2 ends 2024-05-31, giving
        // 2024-06-01.
        Assert.Equal(jun.AddDays(-29).ToString(), e.f_str_obtener_fecha_sugerida(2));
        Assert.Equal("ok|2", e.f_str_editarEtapa(2, "Obra gris", "E2", "Muros", mar, mar, nada, jun, jun, nada, 2, 0, 70, 700, 2));
        Assert.Equal("2|1;2|2", Fila("doc_documento_proyecto_etapa", "active = 1", "[id_documento.proyecto], id_etapa"));
        // Stage 1's 30% and 300 are replaced by 40% and 400.
        Assert.Equal("ok|1", e.f_str_agregarPresupuesto(1, 40, 400));
        // Starting stores the real start, 2024-01-02, and the projected end, 2024-03-06.
        Assert.Equal("ok|1", e.f_str_iniciarEtapa(1, ene.AddDays(1), mar.AddDays(5)));
        // Finishing stores the real end, 2024-03-05, and completion 100.
        Assert.Equal("ok|1", e.f_str_terminarEtapa(1, mar.AddDays(4), 100));
        Assert.Equal("Diseño|100|40|400;Obra gris|0|70|700", Fila("pro_etapa", "", "etapa, completado, porcentajePresupuesto, valorPresupuesto"));
        pro_etapa diseno = new pro_etapa(1, 1);
        Assert.Equal(ene.AddDays(1) + "|" + mar.AddDays(5) + "|" + mar.AddDays(4), diseno.a_dat_fechaInicioReal_ff + "|" + diseno.a_dat_fechaFinProyectada_ff + "|" + diseno.a_dat_fechaFinReal_ff);
        // A stage is found by description together with all six dates, so these are stage 1's
        // dates after it was started and finished.
        Assert.Equal("ok|1", e.f_str_determinarEtapa("Planos", ene, ene, ene.AddDays(1), mar, mar.AddDays(5), mar.AddDays(4)));
        Assert.Equal("ok|2", e.f_str_determinarEtapa("Muros", mar, mar, nada, jun, jun, nada));
        // The same description with the unset real dates no longer matches stage 1.
        Assert.Equal("fallo|No existe la etapa Planos", e.f_str_determinarEtapa("Planos", ene, ene, nada, mar, mar, nada));
        Assert.Equal(2, e.f_int_obtenerID("E2"));
        Assert.Equal("Muros", e.f_dtt_consultarEtapa("etapa_codigo = 'E2'", "descripcion").Rows[0][0]);

        // After deactivation the unfiltered query lists only stage 1's link.
        Assert.Equal("ok|2", e.f_str_Desactivar(2));
        Assert.Equal("2|1", Fila("doc_documento_proyecto_etapa", "", "[id_documento.proyecto], id_etapa"));
        Assert.Equal("fallo|No existe la etapa Muros", e.f_str_determinarEtapa("Muros", mar, mar, nada, jun, jun, nada));
        // The suggestion now follows stage 1's planned end 2024-03-01, not its projected end
        // 2024-03-06, giving 2024-03-02.
        Assert.Equal(mar.AddDays(1).ToString(), e.f_str_obtener_fecha_sugerida(2));
    }

    [Fact]
    public void EtapaFueraDelProyectoODesconocida()
    {
        ProyectoPRY1();
        IProyectoEtapa e = FabricaProyectoEtapa.f_obj_obtenerEtapa(1, "01");
        // Planned start one day before the project's start on 2024-01-01.
        Assert.Equal("fallo|La etapa no puede iniciar antes del proyecto", e.f_str_crearEtapa("A", "A", "", ene.AddDays(-1), ene, nada, mar, mar, nada, 1, 0, 0, 0, 2));
        // Planned end 2024-07-01, one day past the project's end.
        Assert.Equal("fallo|La etapa no puede terminar después del proyecto", e.f_str_crearEtapa("A", "A", "", ene, ene, nada, jun.AddDays(1), mar, nada, 1, 0, 0, 0, 2));
        // The first start date, 2024-03-01, is after the first end date, 2024-01-01, though both
        // fall within the project.
        Assert.Equal("fallo|La fecha de inicio es mayor que la de fin", e.f_str_crearEtapa("A", "A", "", mar, ene, nada, ene, mar, nada, 1, 0, 0, 0, 2));
        // Last argument 1 is the SOL-7 document, not a project.
        Assert.Equal("fallo|No existe el proyecto 1", e.f_str_crearEtapa("A", "A", "", ene, ene, nada, mar, mar, nada, 1, 0, 0, 0, 1));
        Assert.Equal("ok|1", e.f_str_crearEtapa("A", "A", "", ene, ene, nada, mar, mar, nada, 1, 0, 0, 0, 2));
        Assert.Equal("fallo|La etapa no puede terminar después del proyecto", e.f_str_editarEtapa(1, "A", "A", "", ene, ene, nada, jun.AddDays(1), mar, nada, 1, 0, 0, 0, 2));
        Assert.Equal("fallo|No existe la etapa 9", e.f_str_editarEtapa(9, "A", "A", "", ene, ene, nada, mar, mar, nada, 1, 0, 0, 0, 2));
        Assert.Equal("fallo|No existe la etapa 9", e.f_str_iniciarEtapa(9, ene, mar));
        Assert.Equal("fallo|No existe la etapa 9", e.f_str_Desactivar(9));
        // An unknown project yields an empty suggestion instead of a failure string.
        Assert.Equal("", e.f_str_obtener_fecha_sugerida(9));
        // Only stage 1 was created, and the failed edit left its planned end at 2024-03-01.
        Assert.Equal("1|" + mar, Fila("pro_etapa", "", "id") + "|" + new pro_etapa(1, 1).a_dat_fechaFinPlaneada_ff);
        Assert.Equal(0, e.f_int_obtenerID("ZZ"));
    }
}
