using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;

public class SesionesTests
{
    public SesionesTests()
    {
        BaseDatos.Nueva();
    }

    private static string Fila(string tabla, string filtro, string campos)
    {
        return string.Join(";", tablaBase.f_dtt_consultar(tabla, filtro, "id", campos, "").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
    }

    [Fact]
    public void HorarioDelProyectoGuardadoReemplazadoYQuitadoSinDias()
    {
        IHorarioTrabajoProyecto h = FabricaHorarioTrabajoProyecto.f_obj_horarioTrabajoProyecto(1, "01");
        Assert.Equal("ok|1", h.f_str_crear_horarioTrabajoProyecto(2, "si", "si", "si", "si", "si", "no", "no", "no"));
        Assert.Equal("ok|1", h.f_str_crear_horarioTrabajoProyecto(2, "si", "no", "si", "no", "si", "si", "no", "si"));
        Assert.Equal("ok|2", h.f_str_crear_horarioTrabajoProyecto(3, "si", "no", "no", "no", "no", "no", "no", "no"));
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
        Assert.Equal("ok|1", g.f_str_editar_gruposesion(1, "Madrugada", "MD"));
        // Created as the user, not as record 7 by user 1.
        Assert.Equal("7;7", Fila("pro_GrupoSesion", "", "id_usuarioModifico"));
        Assert.Equal("Madrugada|MD;Tarde|T", string.Join(";", g.f_str_consultar_gruposesion("", "GrupoSesion, GrupoSesion_codigo").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray))));
    }
}
