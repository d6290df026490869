using System;
using System.Data;
using capadatos.samm_datos;
using renrevan;
using Xunit;

public class DatosTests
{
    public DatosTests() { BaseDatos.Nueva(); }

    [Fact]
    public void ParametrosGenerales()
    {
        Assert.Equal("", new gen_config(1) { a_str_modulo = "general", a_str_config = "smtp", a_str_valor = "correo.local" }.f_strInsertar("uid", "01"));
        Assert.Equal("", new gen_config(1) { a_str_modulo = "general", a_str_config = "smtp", a_str_valor = "otra", a_int_idObjeto = 7 }.f_strInsertar("uid", "02"));
        Assert.Equal("correo.local", Aplicacion.f_str_parametroGeneral("smtp", "general", "01"));
        Assert.Equal("", Aplicacion.f_str_parametroGeneral("smtp", "general", "03"));
        Assert.Equal("otra", Aplicacion.f_str_parametroGeneral("smtp", "general", 7, "02"));
        Assert.Equal(1, Aplicacion.f_dtt_parametroGeneralXModulo("general", 7, "02").Rows.Count);
        Assert.Equal(0, Aplicacion.f_dtt_parametroGeneralXModulo("general", null, "01").Rows.Count);
        Assert.Null(Aplicacion.f_obj_versionBDXParametroGeneral(1, "01"));
        Assert.Equal("", gen_config.f_str_actualizarValorConfig("versionbd", "C1.2", 1, "01"));
        Assert.Equal("C1.2", Aplicacion.f_obj_versionBDXParametroGeneral(1, "01"));
        Assert.True(Aplicacion.f_bol_tablaMultiempresa("gen_config"));
        Assert.False(Aplicacion.f_bol_tablaMultiempresa("gen_error"));
    }
}
