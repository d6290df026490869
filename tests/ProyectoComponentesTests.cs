using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;

/// <summary>The components of a project: budgets, success factors, quality criteria, deliverables and milestones.</summary>
public class ProyectoComponentesTests
{
    public ProyectoComponentesTests()
    {
        BaseDatos.Nueva();
    }

    private static string Fila(string tabla, string filtro, string campos)
    {
        return string.Join(";", tablaBase.f_dtt_consultar(tabla, filtro, "id", campos, "").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
    }

    [Fact]
    public void PresupuestoCreadoCodigoRepetidoRechazadoConsultadoYEditado()
    {
        IPresupuesto p = FabricaPresupuesto.f_obj_crearproyectopresupuesto(1, "01");
        Assert.Equal("", p.f_str_CrearProyectoPresupuesto("Obra civil", "P1", 5000, 40.5));
        Assert.Equal("El presupuesto ya existe", p.f_str_CrearProyectoPresupuesto("Otra", "P1", 1, 1));
        Assert.Equal("", p.f_str_CrearProyectoPresupuesto("Equipos", "P2", 2000, 10));
        Assert.Equal("1|Obra civil|5000|40.5", string.Join("|", p.f_dtt_ConsultarPresupuesto("presupuesto_codigo = 'P1'", "id, presupuesto, presupuestoAsignado, porcentajeProyectoTotal", "").Rows[0].ItemArray));
        Assert.Equal("", p.f_str_EditarProyectoPresupuesto(1, "Obra", "P1", 6000, 50));
        Assert.Equal("No existe el presupuesto", p.f_str_EditarProyectoPresupuesto(1, "Obra", "P9", 1, 1));
        Assert.Equal("1|Obra|P1|6000|50;2|Equipos|P2|2000|10", Fila("pro_presupuesto", "", "id, presupuesto, presupuesto_codigo, presupuestoAsignado, porcentajeProyectoTotal"));
    }
}
