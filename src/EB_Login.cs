/*
 * Declares an enum of two license user values and a struct of authentication flags, ids, message
 * and token fields.
 */
using capadatos.samm_datos;
using System.Data.Common;
using System.Web;

namespace renrevan
{
    /// <summary>
    /// Members take implicit values: cantidad is 0 and estado is 1.
    /// </summary>
    public enum enu_usuarioLicencia
    {
        cantidad,
        estado
    }

    /// <summary>
    /// Estructura para declarar las variables de posible autenticacion
    /// </summary>
    public struct est_VariablesAutenticacion
    {
        /// <summary>
        /// As a struct, unset fields default to false, zero or null.
        /// </summary>
        public bool bln_autenticado;
        public bool bln_empresaErronea;
        public bool bln_loginExiste;
        public bool bln_cambiarClave;
        public bool bln_accesoActivo;
        public bool bln_licenciaActiva;
        public bool bln_sesionActiva;
        public int int_id_usuario;
        public int int_id_perfil;
        public int int_id_sesion;
        public string str_mensaje;
        public bool bln_maxUsuarios;
        public string str_token;
        public string str_clvSamm;
    }
}
