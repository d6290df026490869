using System.Diagnostics;
using System.Reflection;
using Microsoft.Identity.Client;
using renrevan.Utilitario.PowerBI;
using Xunit;

public class PowerBIEmbedServiceTests
{
    [Fact]
    public void Configuracion_y_fallo_del_inicio_de_sesion_en_Azure_AD()
    {
        PowerBIEmbedService t_obj_incompleto = new PowerBIEmbedService("inquilino", "cliente", " ", "espacio", "reporte");
        Assert.False(t_obj_incompleto.f_bol_estaConfigurado());
        EmbedConfig t_obj_config = t_obj_incompleto.f_obj_obtenerConfigEmbed();
        Assert.False(t_obj_config.IsSuccess);
        Assert.Equal("La configuración de Service Principal está incompleta.", t_obj_config.ErrorMessage);

        // Azure AD can't be reached here: the sign-in fails (no such host; with a network, Azure AD refuses the made-up
        // tenant), and the call reports it, without token or URL, at once.
        PowerBIEmbedService t_obj_completo = new PowerBIEmbedService("00000000-0000-0000-0000-000000000001", "00000000-0000-0000-0000-000000000002", "secreto", "espacio", "reporte");
        Assert.True(t_obj_completo.f_bol_estaConfigurado());
        Stopwatch t_swt = Stopwatch.StartNew();
        t_obj_config = t_obj_completo.f_obj_obtenerConfigEmbed();
        Assert.False(t_obj_config.IsSuccess);
        Assert.Null(t_obj_config.EmbedToken ?? t_obj_config.EmbedUrl);
        Assert.Matches("^Error (de autenticación Azure AD|de API Power BI|al generar token de inserción): .+", t_obj_config.ErrorMessage);
        Assert.True(t_swt.Elapsed.TotalSeconds < 30, t_swt.Elapsed.ToString());

        // A second service with other credentials signs in as its own application, not as the first one.
        PowerBIEmbedService t_obj_otro = new PowerBIEmbedService("00000000-0000-0000-0000-000000000003", "00000000-0000-0000-0000-000000000004", "otro", "espacio", "reporte");
        Assert.False(t_obj_otro.f_obj_obtenerConfigEmbed().IsSuccess);
        var t_fld_app = typeof(PowerBIEmbedService).GetField("pbi_msalApp", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
        Assert.Equal("00000000-0000-0000-0000-000000000004", ((IConfidentialClientApplication)t_fld_app.GetValue(t_obj_otro)).AppConfig.ClientId);
    }
}
