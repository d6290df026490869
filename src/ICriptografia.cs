/*
 * Declares cryptographic helpers: serial encryption with a key, licence-keyed encryption and
 * decryption, hash creation and comparison, RSA value lookup by an enu_RSA value, and login and
 * authentication credential handling.
 */
using Microsoft.Practices.EnterpriseLibrary.Security.Cryptography;
using samm_logica;
using System;
using System.Security.Cryptography;


namespace renrevan
{
    public interface ICriptografia
    {
        string f_str_encriptarSerial(string p_str_texto, string p_str_llave);
        /// <summary>
        /// Both arguments are ref, so the implementation can replace the caller's salt array and
        /// challenge string in place.
        /// </summary>
        void s_createChallengeString(ref Byte[] p_salt, ref string p_str_challenger);
        string f_str_getRSA(enu_RSA p_enu_RSA);
        string f_str_decriptar(string text, string p_licencia);
        string f_str_encriptar(string text, string p_licencia);
        bool f_bol_esIgualTextoHASH(string p_str_texto, string p_str_encriptado);
        string f_str_crearHASH(string p_str_dato);
        bool f_bol_existeArchivoEncripcionLogin();
        /// <summary>
        /// Usuario and contraseña are ref, so the caller's variables can be replaced, separately
        /// from the string return value.
        /// </summary>
        string f_str_desencriptarLogin(ref string p_str_usuario, ref string p_str_contrasenia, string p_str_posx);
        string f_str_encriptarAutenticacion(string p_str_usuario, string p_str_clave, string p_str_token, string p_str_licencia);
    }
}
