using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;

/// <summary>Web-session registry, on the session rows that Usuario's login opens and closes.</summary>
public class SesionUsuarioTests
{
    public SesionUsuarioTests() { BaseDatos.Nueva(); }

    [Fact]
    public void SesionesDeLaEmpresa()
    {
        Func<int, string> hace = m => DateTime.Now.AddMinutes(-m).ToString("yyyy-MM-dd HH:mm:ss");
        BaseDatos.Sql($@"insert into seg_sesionUsuario (eid, id_usuario, sesion, fechaInicio_fh, fechaFin_fh, active) values
('01', 1, 'a', '{hace(600)}', null, 1), ('01', 1, 'b', '{hace(5)}', null, 1), ('01', 2, 'c', '{hace(90)}', '{hace(30)}', 0), ('02', 3, 'd', '{hace(90)}', '{hace(30)}', 0), ('02', 1, 'e', '{hace(2)}', null, 1)");
        ISesionUsuario s = FabricaSesionUsuario.obtenerSesion("01");

        // open, of its user, in the company
        Assert.Equal((true, true, false, false, false), (s.validarSesionUsuario(2, 1), s.validarSesionUsuario(1, 1), s.validarSesionUsuario(2, 2), s.validarSesionUsuario(3, 2), s.validarSesionUsuario(5, 1)));
        Assert.Equal(("b", "", "e"), (s.f_str_obtenerSesionActual(1), s.f_str_obtenerSesionActual(2), FabricaSesionUsuario.obtenerSesion("02").f_str_obtenerSesionActual(1)));
        Assert.Equal(3, s.f_int_obtenerCantidadRegistros());

        // the closed session of company 01 goes; open ones, even old, and company 02's stay
        s.s_depurarSesiones();
        Assert.Equal(2, s.f_int_obtenerCantidadRegistros());
        Assert.Equal("1,2,4,5", string.Join(",", seg_sesionUsuario.f_dttseg_sesionUsuarios("", "id", "id", "").Rows.Cast<DataRow>().Select(r => r["id"])));

        // a session that Usuario closes is no longer valid nor current
        FabricaUsuario.f_obtenerUsuario().s_cerrarsesionBD(2, 1, "licencia");
        Assert.Equal((false, "a"), (s.validarSesionUsuario(2, 1), s.f_str_obtenerSesionActual(1)));
    }
}
