namespace renrevan.ws_samm1
{
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_bol_IPExistenteCompletedEventHandler(object sender, f_bol_IPExistenteCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_bol_evaluarLicenciaCompletedEventHandler(object sender, f_bol_evaluarLicenciaCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_bol_instalacionPermitidaCompletedEventHandler(object sender, f_bol_instalacionPermitidaCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_bol_primeraInstalacionCompletedEventHandler(object sender, f_bol_primeraInstalacionCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_bol_registrarInstalacionCompletedEventHandler(object sender, f_bol_registrarInstalacionCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_str_datosTablaClaveCompletedEventHandler(object sender, f_str_datosTablaClaveCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_str_linkDetalleVersionCompletedEventHandler(object sender, f_str_linkDetalleVersionCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_str_obtenerLlaveCompletedEventHandler(object sender, f_str_obtenerLlaveCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_str_obtenerSerialCompletedEventHandler(object sender, f_str_obtenerSerialCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_str_registrarErrorCompletedEventHandler(object sender, f_str_registrarErrorCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.8.4084.0")]
    public delegate void f_str_registrarLicenciaDemoCompletedEventHandler(object sender, f_str_registrarLicenciaDemoCompletedEventArgs e);
}
