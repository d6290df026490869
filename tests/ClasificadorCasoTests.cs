/*
 * Tests the AI request classifier with MensajesAnthropic(18766) held in a using block, on top of a
 * seeded database. The constructor resets the database, inserts one request type with two states,
 * priorities, profiles, users and two requests, and writes a prompt template into a per-instance
 * temporary folder. Each classifier writes its logs under that folder, and the tests read those
 * files to see which request text and consultants were included. The last test edits the live
 * application settings through BaseDatos.Ajustes and restores them after each case.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using capadatos.samm_datos;
using renrevan.AI;
using stubs;
using Xunit;
using static BaseDatos;

public class ClasificadorCasoTests
{
    /// <summary>
    /// A new Guid per instance keeps each test's template and logs apart.
    /// </summary>
    private readonly string a_str_carpeta = Path.Combine(Path.GetTempPath(), "triage_" + Guid.NewGuid().ToString("N"));
    private string Plantilla => Path.Combine(a_str_carpeta, "plantilla.txt");
    private string Logs => Path.Combine(a_str_carpeta, "logs");

    /// <summary>Type 1 solicitud, subtype 1 SOL; states 60 En trámite and 61 Clasificada of SOL; priorities 1 ALTA, 2 MEDIA;
    /// profiles 1 (not technical), 2 technical; users 1 admin, 2 luis (technical, inactive), 3 carla (technical), 4 pedro
    /// (technical, company 02); requests 5 (SOL-7, in process) and 6 (SOL-8, classified). The template names the three markers.</summary>
    public ClasificadorCasoTests()
    {
        // Ids are given explicitly where the tests refer to them: states 60 and 61, and requests 5
        // and 6.
        BaseDatos.Nueva();
        BaseDatos.Sql(@"insert into doc_tipoDocumento (id, tipoDocumento, tipoDocumento_codigo) values (1, 'S', 'doc_documento_solicitud')
GO
insert into doc_subtipoDocumento (id, eid, id_tipoDocumento, subtipoDocumento_codigo, prefijo) values (1, '01', 1, 'SOL', 'SOL')
GO
insert into doc_estadoTipoDocumento (id, eid, estadoTipoDocumento, estadoTipoDocumento_codigo, id_tipoDocumento, orden) values (60, '01', 'En trámite', 'TRA', 1, 2), (61, '01', 'Clasificada', 'CLA', 1, 3)
GO
insert into doc_prioridadDocumento (eid, prioridadDocumento_codigo, id_tipoDocumento) values ('01', 'ALTA', 1), ('01', 'MEDIA', 1)
GO
insert into seg_perfil (id, perfil, esTecnico) values (1, 'Admin', 0), (2, 'Consultor', 1)
GO
insert into seg_usuario (eid, usuario, nombre, id_perfil, active) values ('01', 'admin', 'Admin', 1, 1), ('01', 'luis', 'Luis', 2, 0), ('01', 'carla', 'Carla Ruiz', 2, 1), ('02', 'pedro', 'Pedro', 2, 1)
GO
insert into doc_documento (id, eid, id_subtipoDocumento, id_estadoTipoDocumento, prefijo, documento_numero) values (5, '01', 1, 60, 'SOL', 7), (6, '01', 1, 61, 'SOL', 8)
GO
insert into [doc_documento.solicitud] (id, eid, motivoServicio) values (5, '01', 'La bomba principal está detenida, es urgente'), (6, '01', 'Cambio de filtro')");
        Directory.CreateDirectory(a_str_carpeta);
        // The consultant header "id|nombre|usuario" has the same shape as the "3|Carla Ruiz|carla"
        // line that the first test expects in the log.
        File.WriteAllText(Plantilla, "Clasifique la solicitud: ||SOLICITUD||\nNota del operador: ||TIP||\nConsultores (id|nombre|usuario):\n||CONSULTORES||\nResponda solo JSON.");
    }

    /// <summary>
    /// A new classifier on each call, for user 1 of company "01", logging into Logs.
    /// </summary>
    private IClasificadorCasoAI Clasificador() { return FabricaIA.f_obj_obtenerClasificadorCaso(1, "01", "licencia", Logs); }

    /// <summary>
    /// Record.Exception returns null when nothing is thrown. Reading .Message on that null throws,
    /// so a call that is expected to fail makes the test fail if it succeeds.
    /// </summary>
    private static Exception Falla(Action p_accion) { return Record.Exception(p_accion); }

    [Fact]
    public void Clasifica_una_solicitud_contra_el_sustituto_de_la_API()
    {
        using (new MensajesAnthropic(18766))
        {
            // Request 5 is classified synchronously with an operator tip.
            ResultadoClasificacionCaso r = Clasificador().f_tsk_clasificarSolicitud(5, "El cliente llamó dos veces", Plantilla).GetAwaiter().GetResult();
            // Carla (id 3) is the only active technical user of company "01", so she is the
            // assignee.
            Assert.Equal("ALTA|3|carla", r.Analisis.Prioridad + "|" + r.Analisis.IdAsignado + "|" + r.Analisis.UsuarioAsignado);
            Assert.True(r.Analisis.TokensEntrada > 0 && r.Analisis.TokensSalida > 0);
            string t_str_orientacion = "Asignar a Carla Ruiz: revisar la solicitud y contactar al solicitante.";
            Assert.Equal(t_str_orientacion, r.Analisis.Orientacion);
            // The answer begins with "ok" and the request id.
            Assert.StartsWith("ok|5", r.Respuesta);
            // New state, priority ALTA and the assignee on the document; the state's history and a comment titled by the state.
            Assert.Equal("61|1|3", Fila("doc_documento", "id = 5", "id_estadoTipoDocumento, id_prioridadDocumento, [id_usuario.asignado]"));
            Assert.Equal("61|" + t_str_orientacion, Fila("doc_documento_estadoTipoDocumento", "id_documento = 5", "id_estadoTipoDocumento, notas"));
            // Fila joins rows with ";". Splitting them makes this an exact match against one
            // comment row.
            Assert.Contains("Clasificada|" + t_str_orientacion, Fila("doc_documentoComentario", "id_documento = 5", "documentoComentario, comentario").Split(';'));
            // The log name ends with the provider's response id and 7, the document number of
            // request 5.
            string t_str_log = File.ReadAllText(Path.Combine(Logs, "triage1_" + r.Analisis.IdRespuestaProveedor + "_7.log"));
            Assert.Contains("La bomba principal está detenida, es urgente", t_str_log);
            Assert.Contains("3|Carla Ruiz|carla", t_str_log);
            // Luis is inactive and Pedro belongs to company "02", so neither is offered.
            Assert.DoesNotContain("luis", t_str_log);
            Assert.DoesNotContain("pedro", t_str_log);
        }
    }

    [Fact]
    public void Rechaza_solicitudes_que_no_puede_clasificar_y_respuestas_sin_JSON()
    {
        using (new MensajesAnthropic(18766))
        {
            // Id 0 is rejected with a "schema|" message.
            Assert.StartsWith("schema|", Falla(() => Clasificador().f_tsk_clasificarSolicitud(0, "", Plantilla).GetAwaiter().GetResult()).Message);
            // Id 9 doesn't exist.
            Assert.Contains("no se encontró", Falla(() => Clasificador().f_tsk_clasificarSolicitud(9, "", Plantilla).GetAwaiter().GetResult()).Message);
            // Request 6 is already in state 61.
            Assert.Equal("Solamente proceso solicitudes en estado 'En trámite'.", Falla(() => Clasificador().f_tsk_clasificarSolicitud(6, "", Plantilla).GetAwaiter().GetResult()).Message);
            // A missing template file throws FileNotFoundException.
            Assert.IsType<FileNotFoundException>(Falla(() => Clasificador().f_tsk_clasificarSolicitud(5, "", Path.Combine(a_str_carpeta, "no.txt")).GetAwaiter().GetResult()));

            // With no consultant to list, the model answers in words: the parse error is logged and the request stays as it was.
            BaseDatos.Sql("update seg_usuario set active = 0");
            Assert.Equal("schema|El proveedor IA no devolvio JSON valido.", Falla(() => Clasificador().f_tsk_clasificarSolicitud(5, "", Plantilla).GetAwaiter().GetResult()).Message);
            // Exactly one parse_error log exists, and it holds the model's plain-text answer.
            Assert.Contains("No encuentro consultores", File.ReadAllText(Directory.GetFiles(Logs, "parse_error_*.log").Single()));
            // "60||" means the state is unchanged and the priority and assignee are still empty.
            Assert.Equal("60||", Fila("doc_documento", "id = 5", "id_estadoTipoDocumento, id_prioridadDocumento, [id_usuario.asignado]"));
            Assert.Equal("", Fila("doc_documentoComentario", "id_documento = 5", "id"));
        }
    }

    /// <summary>What creating the classifier throws while the test's setting p_str_llave holds p_str_valor (empty:
    /// the key left out), put back afterwards.</summary>
    private Exception ConConfiguracion(string p_str_llave, string p_str_valor)
    {
        // The collection is the cached configuration that the factory reads, so the edits below
        // take effect for it.
        var t_obj_ajustes = BaseDatos.Ajustes();
        // The key must exist in the settings, or reading .Value throws before anything is changed.
        string t_str_llave = "AI.ClasificadorCaso." + p_str_llave, t_str_anterior = t_obj_ajustes[t_str_llave].Value;
        if (p_str_valor == "") t_obj_ajustes.Remove(t_str_llave); else t_obj_ajustes[t_str_llave].Value = p_str_valor;
        // The finally block restores the key, either re-adding it or resetting its value.
        try { return Record.Exception(() => FabricaIA.f_obj_obtenerClasificadorCaso(1, "01", "licencia", "logs")); }
        finally { if (p_str_valor == "") t_obj_ajustes.Add(t_str_llave, t_str_anterior); else t_obj_ajustes[t_str_llave].Value = t_str_anterior; }
    }

    [Fact]
    public void La_configuracion_pide_sus_llaves()
    {
        // Each case returns the exception from creating the classifier.
        Assert.Equal("No se encuentra configurada la llave AI.ClasificadorCaso.ApiKey.", Assert.IsType<ConfigurationErrorsException>(ConConfiguracion("ApiKey", "")).Message);
        Assert.Contains("MaxTokens debe ser un entero mayor que cero", Assert.IsType<ConfigurationErrorsException>(ConConfiguracion("MaxTokens", "0")).Message);
        // An unknown provider throws NotSupportedException rather than a configuration error.
        Assert.IsType<NotSupportedException>(ConConfiguracion("Provider", "otro"));
    }
}
