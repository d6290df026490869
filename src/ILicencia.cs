using System.Data;

namespace renrevan
{
    /// <summary>
    /// Interfaz para el manejo de licencias
    /// </summary>
    public interface ILicencia
    {

        /// <summary>
        /// Método que crea o actualiza el valor de una configuración
        /// </summary>
        /// <param name="p_enu_clave">Clave de configuración</param>
        /// <param name="p_str_valor">Valor a almacenar</param>
        /// <param name="p_int_usuarioAutenticado">Usuario Autenticado</param>
        /// <returns></returns>
        string f_str_guardarValorConfiguracion(enu_claveConfiguracion p_enu_clave, string p_str_valor, int p_int_usuarioAutenticado);

        /// <summary>
        /// Método que obtiene el valor de una configuración
        /// </summary>
        /// <param name="p_enu_clave">Clave que identifica la configuración</param>
        /// <returns>Valor de la configuración</returns>
        string f_str_obtenerValorConfiguracion(enu_claveConfiguracion p_enu_clave);

        /// <summary>
        /// Método que obtiene los datos de la licencia
        /// </summary>
        /// <returns>String JSON con los datos de la licencia</returns>
        string f_str_obtenerLicencia(bool p_bol_bas);

        /// <summary>
        /// Método para obtener las empresas que existen en labase de datos activa
        /// </summary>
        DataTable f_dtt_obtenerEmpresas(string p_str_app);

        /// <summary>
        /// Método que valida si la licencia actual o configurada es válida
        /// </summary>
        /// <returns></returns>
        bool f_bol_esvalidaLicencia(int p_int_usuarioAutenticado, ref string p_str_errorConexionWS);

        /// <summary>
        /// Método para obtener el valor de la bandera esSuperAdministrador a partir de la clave para el id_usuario e identificador
        /// </summary>
        /// <param name="p_int_idUsuario">IDE del usuario autenticado</param>
        /// <param name="p_str_eid">Identificador del usuario autenticado</param>
        /// <returns>Valor de la bandera sa_super_administrador</returns>
        bool f_bol_usuarioEsSuperAdministrador(int p_int_idUsuario, string p_str_eid);

        /// <summary>
        /// Método que valida si el usuario está activo según la licencia actual o configurada
        /// </summary>
        bool f_bol_usuarioEstaActivoPorLicencia(int p_int_usuario, enu_usuarioLicencia p_enu_estado, string p_str_eid);

        /// <summary>
        /// Método que goelvar la key de superusuarios y guarda en base de datos
        /// </summary>
        /// <param name="p_int_usuario"></param>
        /// <param name="p_int_perfil"></param>
        /// <param name="p_int_perfilAnterior"></param>
        /// <param name="p_bol_eliminando"></param>
        /// <param name="p_int_usuariomod"></param>
        /// <returns></returns>
        string f_str_actualizarKeySuperAdministrador(int p_int_usuario, int p_int_perfil, int p_int_perfilAnterior, bool p_bol_eliminando, int p_int_usuariomod);

        /// <summary>
        /// Método para activar la licencia
        /// </summary>
        /// <param name="serialAnterior">licencia Actual</param>
        /// <param name="serial"> licencia nueva</param>
        /// <returns></returns>
        string f_str_activarLicencia(string serialAnterior, string serial, string swl);

        /// <summary>
        /// Método que verifica si la aplicación está licenciada.
        /// </summary>
        /// <returns></returns>
        bool f_bln_licenciaApp();
        /// <summary>
        /// Método que verifica si la licencia por parámetro está asociado a una sucursal
        /// </summary>
        /// <param name="p_str_licencia"></param>
        /// <returns></returns>
        DataTable f_dtt_obtenerParametrosLicenciaXLicencia(string p_str_licencia);
        /// <summary>
        /// Método que verifica si la licencia por parámetro está activa
        /// </summary>
        /// <param name="p_str_licencia">licencia a validar</param>
        /// <returns></returns>
        bool f_bol_esLicenciaActiva(string p_str_licencia);
        /// <summary>
        /// Método que obtiene el swl asociado a la licencia por parámetro
        /// </summary>
        /// <param name="t_str_licencia">licencia a consultar</param>
        /// <returns></returns>
        System.Threading.Tasks.Task<string> f_str_obtenerSwlSerial(string t_str_licencia);

        /// <summary>
        /// Método que actualiza los valores que estan en la de base de datos y que no tienen trazabilidad licencia/sucursal
        /// </summary>
        /// <returns></returns>
        string f_bol_actualizarvalorlicencia();

    }
}
