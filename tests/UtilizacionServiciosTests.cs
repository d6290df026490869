/*
 * Registers two API requests through FabricaUtilizacionServicios, marks their responses by id or
 * as the last one registered, and queries them by date range and success.
 */
using System;
using System.Data;
using System.Linq;
using renrevan;
using Xunit;

public class UtilizacionServiciosTests
{
    public UtilizacionServiciosTests() { BaseDatos.Nueva(); }

    [Fact]
    public void PeticionRegistradaMarcadaYConsultada()
    {
        IUtilizacionServicios u = FabricaUtilizacionServicios.f_obtenerUtilizacionServicios();
        int a = u.f_int_registrarPeticion(4, "/api/ot", "ots", "SAMMAPI", "{\"x\":1}");
        Assert.True(a > 0);
        u.s_marcarRespuestaPeticion(a, true, "creada", true, "OT-1");
        int b = u.f_int_registrarPeticion(4, "/api/cot", "cot", "SAMMAPI");
        // Without an id the mark goes to the request registered last, b, as the next two
        // assertions read back.
        u.s_marcarRespuestaPeticion(false, "rechazada", false, "COT-9");
        Assert.Equal(b, u.f_obj_obtenerRegistroPeticion().a_int_id);
        Assert.Equal("rechazada", u.f_obj_obtenerRegistroPeticion().a_str_mensajeRespuesta);
        // Marking b again by id replaces its message.
        u.s_marcarRespuestaPeticion(b, false, "sin archivo");

        DataTable todas = u.consultarPeticiones(DateTime.Today, DateTime.Today, false);
        Assert.Equal(2, todas.Rows.Count);
        Assert.Equal("sin archivo", todas.Rows[1]["mensajeRespuesta"]);
        // true keeps only successful requests, and a range after today returns no rows.
        DataRow exitosa = Assert.Single(u.consultarPeticiones(DateTime.Today.AddDays(-1), DateTime.Today, true).Rows.Cast<DataRow>());
        Assert.Equal("OT-1", exitosa["codigo"]);
        Assert.Equal(true, exitosa["resEnArchivo"]);
        Assert.Empty(u.consultarPeticiones(DateTime.Today.AddDays(1), DateTime.Today.AddDays(2), false).Rows);
    }
}
