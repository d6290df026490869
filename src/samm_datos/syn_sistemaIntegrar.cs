namespace capadatos.samm_datos
{
    /// <summary>
    /// Partner systems the application integrates with: how to authenticate against each one
    /// (kind, URL and method of the login call, user, key, token, and the template of the login
    /// response that marks where the token is). Further settings of a system are kept in gen_config,
    /// module syn_sistemaIntegrar, with the system's id as idObjeto.
    /// </summary>
    public class syn_sistemaIntegrar : tablaBase
    {
        public string a_str_sistemaIntegrar_codigo;
        public int a_int_id_tipoAutenticacion;
        public string a_str_urlAutenticar;
        public string a_str_metodoAutenticar;
        public string a_str_usuario;
        public string a_str_clave;
        public string a_str_token;
        public string a_str_estructuraResponseAutenticar;

        public syn_sistemaIntegrar(int p_int_idUsuario) : base("syn_sistemaIntegrar", p_int_idUsuario) { }
        public syn_sistemaIntegrar(int p_int_id, int p_int_idUsuario) : base("syn_sistemaIntegrar", p_int_id, p_int_idUsuario) { }
    }
}
