using capadatos.samm_datos;
using renrevan;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Threading.Tasks;

namespace renrevan
{
    /// <summary>
    /// Contract for authentication, roles, sessions and user administration.
    /// </summary>
    public interface IUsuario : InterpreteId
    {
        /// <summary>
        /// Compares the company id from configuration with the one from the session to decide
        /// whether the user is already logged in.
        /// </summary>
        string f_str_usuarioYaEstaLogeado(int p_int_usuario, string p_str_eidConfig, string p_str_eidSesion, string p_str_campo);

        /// <summary>
        /// Base overload without a token or device. The overloads below add them.
        /// </summary>
        est_VariablesAutenticacion f_est_validarUsuario(string p_str_login, string p_str_clave, string p_str_empresa, string p_str_sesion);

        /// <summary>
        /// Método de autenticación y validación del usuario que ingresa al sistema.
        /// </summary>
        /// <param name="p_str_login">nombre del usuario</param>
        /// <param name="p_str_clave">clave del usuario</param>
        /// <param name="p_str_empresa">identificador de la empresa</param>
        /// <param name="p_str_sesion">identificador de la sesión del usuario</param>
        /// <param name="p_str_token">token de seguridad de cuenta en google para autenticar</param>
        /// <returns></returns>
        est_VariablesAutenticacion f_est_validarUsuario(string p_str_login, string p_str_clave, string p_str_empresa, string p_str_sesion, string p_str_token);

        /// <summary>
        /// Método de autenticación y validación del usuario que ingresa al sistema.
        /// </summary>
        /// <param name="p_str_login">nombre del usuario</param>
        /// <param name="p_str_clave">clave del usuario</param>
        /// <param name="p_str_empresa">identificador de la empresa</param>
        /// <param name="p_str_sesion">identificador de la sesión del usuario</param>
        /// <param name="p_str_token">token de seguridad de cuenta en google para autenticar</param>
        /// <returns></returns>
        est_VariablesAutenticacion f_est_validarUsuario(string p_str_login, string p_str_clave, string p_str_empresa, string p_str_sesion, string p_str_token, string p_str_idDispositivo);

        /// <summary>
        /// Checks the profile locally, unlike the license-based check in ILicencia.
        /// </summary>
        bool f_bol_esSuperadministrador(int p_int_idUsuario);

        /// <summary>
        /// Metodo para validar si el usuario logeado es un técnico
        /// </summary>
        /// <param name="p_int_idUsuario">id del usuario</param>
        /// <returns></returns>
        bool f_bol_esTecnico(int p_int_idUsuario);

        /// <summary>
        /// Método para validar si el usuario logeado es un coordinador
        /// </summary>
        /// <param name="p_int_idUsuario">id del usuario</param>
        /// <returns></returns>
        bool f_bol_esCoordinador(int p_int_idUsuario);

        /// <summary>
        /// Método para validar si el usuario logeado es un comercial
        /// </summary>
        /// <param name="p_int_idUsuario"></param>
        /// <returns></returns>
        bool f_bol_esComercial(int p_int_idUsuario);

        /// <summary>
        /// Método para cerrar la sesión de un usuario
        /// </summary>
        /// <param name="p_int_idSesion">Id de la sesión web</param>
        /// <param name="p_int_usuario">Id del usuario</param>
        /// <param name="p_str_licencia">Licencia</param>
        void s_cerrarsesionBD(int p_int_idSesion, int p_int_usuario, string p_str_licencia);

        /// <summary>
        /// Método para cerrar las sesiones
        /// </summary>
        /// <param name="p_int_minutossesion">Minutos de sesión</param>
        /// <param name="p_int_usuarios">Usuarios</param>
        /// <param name="p_int_minutos">Minutos</param>
        void s_cerrasesiones(string p_int_minutossesion, ref int p_int_usuarios, ref int p_int_minutos);

        /// <summary>
        /// Método para obtener el id del tercero si el usuario autenticado es un cliente
        /// </summary>
        /// <param name="p_int_idUsuario">identificador del usuario</param>
        /// <param name="p_str_eid">identificador de la empresa</param>
        /// <returns>Retorna el usuario si es un terecor, si no es un tercero retorna 0.</returns>
        int f_int_terceroClienteAutenticado(int p_int_idUsuario, string p_str_eid);

        /// <summary>
        /// Método para obtener el id del tercero si el usuario autenticado es un proveedor
        /// </summary>
        /// <param name="p_int_idUsuario">identificador del usuario</param>
        /// <param name="p_str_eid">identificador de la empresa</param>
        /// <returns>Retorna el usuario si es un tercero, si no es un tercero retorna 0.</returns>
        int f_int_terceroProveedorAutenticado(int p_int_idUsuario, string p_str_eid);

        /// <summary>
        /// Método para cerrar todas las sesiones que se han quedado huerfanas en la base de datos.
        /// </summary>
        /// <param name="p_str_eid">Identificador de empresa.</param>
        /// <param name="p_int_usuarioModifico">Identificador de usuario</param>
        void s_cerrarSesionesHuerfanas(string p_str_eid, int p_int_usuarioModifico);
        /// <summary>
        /// Counts super administrators per company, for the license limit.
        /// </summary>
        int f_int_numerodeSuperAdministradores(string p_str_eid);

        /// <summary>
        /// Returns a DataTable even though the name has the str prefix.
        /// </summary>
        DataTable f_str_obtener_usuarios(string filtro, string campos);
        /// <summary>
        /// The out parameter carries the entity built from the JSON.
        /// </summary>
        string f_str_agregarUsuario(JObject p_job_usuario, out seg_usuario p_obj_usuario);
        string f_str_actualizarUsuario(JObject p_job_usuario, out seg_usuario p_obj_usuario);
        /// <summary>
        /// Takes no arguments, so it relies on the authentication context.
        /// </summary>
        JObject f_job_ObtenerDatosSolicitanteAutenticado();
        string f_str_enviarCorreoUsuario(string p_str_usuario, string p_str_correo);
        /// <summary>
        /// Builds a branch filter condition for a column. Client users get a different filter.
        /// </summary>
        string f_str_filtroSucursal(string p_str_columna, bool e_cliente, int int_usuarioActual, string empresaActual, int int_clienteAutenticado);

        /// <summary>
        /// Método que indica si la clave del usuario autenticado ha caducado
        /// </summary>
        /// <param name="p_dat_fechaUltimoCambio">Última fecha de cambio de clave</param>
        /// <param name="p_str_eidActual">Identificador de empresa</param>
        /// <returns>True - False</returns>
        bool f_bol_cambiarClave(DateTime p_dat_fechaUltimoCambio, string p_str_eidActual);

        /// <summary>
        /// Método que modifica la contraseña del usuario
        /// </summary>
        /// <param name="p_int_usuario">Id del usuario</param>
        /// <param name="p_str_claveAntigua">Clave antigua del usuario</param>
        /// <param name="p_str_claveNueva">Clave a modificar</param>
        /// <param name="p_str_claveNueva2">Confirmación clave nueva</param>
        /// <returns>Retorna el usuario y la clave de acceso al sistema</returns>
        string f_str_cambiarClave(int p_int_usuario, string p_str_claveAntigua, string p_str_claveNueva, string p_str_claveNueva2);

        /// <summary>
        /// Método que modifica la contraseña del usuario
        /// </summary>
        /// <param name="p_int_usuario">Id del usuario</param>
        /// <param name="p_str_claveAntigua">Clave antigua del usuario</param>
        /// <param name="p_str_claveNueva">Clave a modificar</param>
        /// <param name="p_str_claveNueva2">Confirmación clave nueva</param>
        /// <returns>Retorna el usuario y la clave de acceso al sistema</returns>
        string f_str_cambiarClave(int p_int_usuario, string p_str_claveAntigua, string p_str_claveNueva, string p_str_claveNueva2, bool p_bol_datosEncriptados);

        /// <summary>
        /// Menus for the MVC application.
        /// </summary>
        DataTable f_dtt_obtenerMenusMVC();

        /// <summary>
        /// Permissions are scoped per application.
        /// </summary>
        JArray f_jar_obtenerPermisosXAplicacion(enu_aplicacion p_enu_app);
        /// <summary>
        /// Checks one permission code inside an application.
        /// </summary>
        bool f_bool_tienePermisoXCodigoAplicacion(string p_str_codigo, enu_aplicacion p_enu_app);

        /// <summary>
        /// Works out the database size from a path, asynchronously.
        /// </summary>
        Task<string> f_str_tamanioDB(string Path);

    }
}
