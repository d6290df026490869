using System;
using System.Security.Cryptography;
using Microsoft.Practices.EnterpriseLibrary.Security.Cryptography;

namespace renrevan
{
    /// <summary>
    /// Holds one RSA key pair, read from a file under the application base directory, plus helpers
    /// for TripleDES, SHA1 and challenges. Callers get it only through f_obj_obtenerInstancia,
    /// since the constructor is private.
    /// </summary>
    internal class Criptografia : ICriptografia
    {
        private static Criptografia t_obj_criptografia;

        /// <summary>
        /// Exposed read-only through Int_longitudClaveCifrado.
        /// </summary>
        protected const int m_int_longitudClaveCifrado = 24;
        protected String t_str_rutaRSA;
        protected RSAParameters param;

        public int Int_longitudClaveCifrado
        {
            get
            {
                return Criptografia.m_int_longitudClaveCifrado;
            }
        }

        /// <summary>
        /// Builds the instance on the first call and returns that same object afterwards, so the
        /// key file is read once per application domain.
        /// </summary>
        public static Criptografia f_obj_obtenerInstancia()
        {
            if (t_obj_criptografia == null)
            {
                t_obj_criptografia = new Criptografia();
            }
            return t_obj_criptografia;
        }

        protected RSACrypto rsa = new RSACrypto();

        private Criptografia()
        {
            // The path is relative to the application base directory and uses backslash
            // separators.
            t_str_rutaRSA = AppDomain.CurrentDomain.BaseDirectory + "plantillas\\seguridad\\Seguridadpr.xml";
            // Inicializamos las claves RSA del servidor
            rsa.InitCrypto(t_str_rutaRSA);
            // The private parameters are exported as well, because param.D is used by the
            // challenge hash and by f_str_GetRSA_D.
            param = rsa.ExportParameters(true);
        }

        /// <summary>
        /// p_str_posx is a hex string. Once RSA-decrypted and read as ASCII, it is split on
        /// backslashes into at least three fields: a nonempty first field, then the user and
        /// password in Base64. Example: "x\dXNy\cHdk" gives user "usr" and password "pwd".
        /// </summary>
        public string fp_str_desencriptarLogin(ref string p_str_usuario, ref string p_str_contrasenia, string p_str_posx)
        {
            string t_str_retorno = "";

            try
            {
              string[] datos = StringHelper.ASCIIBytesToString(rsa.Decrypt(StringHelper.HexStringToBytes(p_str_posx))).Split("\\".ToCharArray());
                // With fewer than three fields the ref arguments keep their values and the method
                // still returns "".
                if (datos.Length >= 3)
                {
                    t_str_retorno = datos[0];
                    // An empty first field also leaves the credentials untouched without reporting
                    // an error.
                    if (t_str_retorno != null && t_str_retorno.Length > 0)
                    {
                        p_str_usuario = StringHelper.ASCIIBytesToString(StringHelper.FromBase64(datos[1]));
                        p_str_contrasenia = StringHelper.ASCIIBytesToString(StringHelper.FromBase64(datos[2]));                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from hex parsing, RSA or Base64 ends up here. A non-empty return
                // is the only error signal, and it includes the exception message.
                return "Falla en la autenticación. No se encuentran las credenciales. [" + ex.Message + "]";
            }

            return "";
        }

        /// <summary>
        /// This is checked on every call, while param was loaded once in the constructor. If the
        /// file goes away later, the RSA getters return "" even though param is still held.
        /// </summary>
        private bool fp_bol_existeArchivoEncripcionLogin()
        {
            return System.IO.File.Exists(t_str_rutaRSA);
        }

        #region Miembros de ICriptografia

        public bool f_bol_existeArchivoEncripcionLogin()
        {
            return fp_bol_existeArchivoEncripcionLogin();
        }

        #endregion

        /// <summary>
        /// Computes the hash string using the SHA1 algorithm
        /// </summary>
        /// <param name="salt">Array reference byte[] parameter with the bit salt used to compute the hash string</param>
        /// <param name="uniqueKey">Non salt string private cypher key</param>
        /// <returns>The SHA1 generated hash string</returns>
        private string f_str_ComputeHashString(byte[] salt, byte[] uniqueKey)
        {
            //  Concat the two byte[] arrays: salt and uniqueKey
            byte[] outStr = new byte[salt.Length + uniqueKey.Length];
            // The salt goes first and the key second; swapping the order changes the hash.
            System.Buffer.BlockCopy(salt, 0, outStr, 0, salt.Length);
            // The buffer holds salt.Length plus uniqueKey.Length bytes, for example 64 plus the
            // length of D.
            System.Buffer.BlockCopy(uniqueKey, 0, outStr, salt.Length, uniqueKey.Length);

            // Create a new instance of the <see cref="SHA1Managed" /> class to hash the outStr
            SHA1Managed sha1 = new SHA1Managed();
            // Get salt hash base 64 string
            return StringHelper.ToBase64(sha1.ComputeHash(outStr));
        }

        /// <summary>
        /// Get the comun RSA exponent E from the exported cryptographic parameters
        /// </summary>
        /// <returns>Hexadecimal string with the RSA algorithm exponent E</returns>
        private string f_str_GetRSA_E()
        {
            // Returns "" when the key file is missing at call time.
            if (f_bol_existeArchivoEncripcionLogin())
                return StringHelper.BytesToHexString(param.Exponent);

            return "";
        }

        /// <summary>
        /// Get the RSA modulus M from the exported cryptographic parameters
        /// </summary>
        /// <returns>Hexadecimal string with the RSA modulus M</returns>
        private string f_str_GetRSA_M()
        {
            if (f_bol_existeArchivoEncripcionLogin())
                return StringHelper.BytesToHexString(param.Modulus);

            return "";
        }

        /// <summary>
        /// Get the private exponent D from the exported cryptographic parameters
        /// </summary>
        /// <returns>Hexadecimal string with the RSA private exponent D</returns>
        private string f_str_GetRSA_D()
        {
            if (f_bol_existeArchivoEncripcionLogin())
                return StringHelper.BytesToHexString(param.D);

            return "";
        }

        /// <summary>
        /// Encrypts the serial code using the Triple DES algorithm with ECB (electronic code book) kind.
        /// </summary>
        /// <param name="p_str_texto">Plain text string</param>
        /// <param name="p_str_llave">Unique key string</param>
        /// <returns>Encrypted string</returns>
        private string fp_str_encriptarSerial(string p_str_texto, string p_str_llave)
        {
            // The MD5 digest is 16 bytes, which TripleDES takes as a two-part key. The default
            // PKCS7 padding rounds output up to 8-byte blocks, so "hello" gives 8 bytes, which is
            // 12 Base64 characters.
            TripleDESCryptoServiceProvider t_obj_service = new TripleDESCryptoServiceProvider();
            MD5CryptoServiceProvider t_obj_MD5 = new MD5CryptoServiceProvider();

            // Build the encryption key with the MD5 hash of the unique key
            t_obj_service.Key = t_obj_MD5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(p_str_llave));
            // Set up encryption kind to ECB (electronic code book)
            t_obj_service.Mode = CipherMode.ECB;
            // Create encryptor instance
            System.Security.Cryptography.ICryptoTransform t_obj_ICript = t_obj_service.CreateEncryptor();
            // ASCII encode plain text we are going to encrypt
            byte[] t_ary_original = System.Text.Encoding.ASCII.GetBytes(p_str_texto);
            // return byte[] encrypted array as base 64 string
            return System.Convert.ToBase64String(t_obj_ICript.TransformFinalBlock(t_ary_original, 0, t_ary_original.Length));
        }

        /// <summary>
        /// Gets a random number in the interval [p_int_minimo, p_int_maximo) from a cryptographic generator
        /// </summary>
        private static int fp_int_siguienteAleatorio(RandomNumberGenerator p_obj_random, int p_int_minimo, int p_int_maximo)
        {
            // Returns a value from p_int_minimo up to p_int_maximo - 1. p_int_maximo must exceed
            // p_int_minimo, otherwise the modulo divides by zero. Example: 65 and 90 give 25
            // possible values, 65..89.
            byte[] t_ary_bytes = new byte[4];
            p_obj_random.GetBytes(t_ary_bytes);
            return p_int_minimo + (int)(BitConverter.ToUInt32(t_ary_bytes, 0) % (uint)(p_int_maximo - p_int_minimo));
        }

        /// <summary>
        /// Create a special authentication challenge string 
        /// </summary>
        /// <param name="p_salt">byte[] array reference where the new random salt bits are built</param>
        /// <param name="p_str_challenger">Output challenge string built with the salt bits and the private RSA key</param>
        private void sp_createChallengeString(ref byte[] p_salt, ref string p_str_challenger)
        {
            // Create a cryptographic random number generator
            RandomNumberGenerator t_obj_random = RandomNumberGenerator.Create();
            // For 64 bits
            for (int i = 0; i < 63; i++)
            {
                // Fill it with a random number in the interval [65,90) 
                p_salt[i] = (byte)fp_int_siguienteAleatorio(t_obj_random, 65, 90);
                // i advances twice per pass, so even indices get 65..89 ('A'..'Y') and odd indices
                // get 97..121 ('a'..'y'). Indices 0..63 are written, so p_salt needs at least 64
                // elements.
                i++;
                // Fill it with a random number in the interval [97,122) 
                p_salt[i] = (byte)fp_int_siguienteAleatorio(t_obj_random, 97, 122);
            }

            // Compute the hash string with the previously built random bits 
            // and the comun RSA private key
            p_str_challenger = f_str_ComputeHashString(p_salt, param.D);
        }

        /// <summary>
        /// Get an exported cryptographic RSA parameter
        /// </summary>
        /// <param name="p_enu_RSA">Switch variable kind that depends upon the the enumeration enu_RSA values</param>
        /// <returns>Hexadecimal string with the RSA parameter requested </returns>
        private string fp_str_getRSA(enu_RSA p_enu_RSA)
        {
            // Any value other than D, E or M yields "".
            switch (p_enu_RSA)
            {
                case enu_RSA.D:
                    return f_str_GetRSA_D();
                case enu_RSA.E:
                    return f_str_GetRSA_E();
                case enu_RSA.M:
                    return f_str_GetRSA_M();
                default:
                    return "";
            }

        }

        /// <summary>
        /// Decrypts a text using the TrilpeDES cryptographic service provider with a cipher key MD5 encrypted
        /// </summary>
        /// <param name="text">Text to decrypt</param>
        /// <param name="p_licencia">Cipher key</param>
        /// <returns></returns>
        private string fp_str_decriptar(string text, string p_licencia)
        {
            // Uses the same MD5 key and ECB mode as the encrypt methods, so their output
            // round-trips. Invalid Base64 throws FormatException, and nothing is caught here.
            TripleDESCryptoServiceProvider t_obj_service = new TripleDESCryptoServiceProvider();
            MD5CryptoServiceProvider t_obj_MD5 = new MD5CryptoServiceProvider();
            // Build the decryption key with the MD5 hash of the unique key
            t_obj_service.Key = t_obj_MD5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(p_licencia));
            // Set up decryption kind to ECB (electronic code book)
            t_obj_service.Mode = CipherMode.ECB;

            // Create decryption operator
            System.Security.Cryptography.ICryptoTransform t_obj_ICript = t_obj_service.CreateDecryptor();
            // Convert Base64 string to encrypted byte[] array
            byte[] t_ary_Encrypted = Convert.FromBase64String(text);
            // ASCII decoding turns any byte above 127 into '?'.
            return System.Text.Encoding.ASCII.GetString(t_obj_ICript.TransformFinalBlock(t_ary_Encrypted, 0, t_ary_Encrypted.Length));
        }

        /// <summary>
        /// Encrypt text using Triple DES and a key (Serial)
        /// </summary>
        /// <param name="text">Text to be encrypted</param>
        /// <returns>encrypted Text</returns>
        private string fp_str_encriptar(string text, string p_licencia)
        {
            // Same key derivation and mode as fp_str_encriptarSerial, so either one's output
            // decrypts with fp_str_decriptar and the same key.
            string t_str_hardware = p_licencia;
            TripleDESCryptoServiceProvider t_obj_service = new TripleDESCryptoServiceProvider();
            MD5CryptoServiceProvider t_obj_MD5 = new MD5CryptoServiceProvider();
            t_obj_service.Key = t_obj_MD5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(t_str_hardware));
            t_obj_service.Mode = CipherMode.ECB;
            System.Security.Cryptography.ICryptoTransform t_obj_ICript = t_obj_service.CreateEncryptor();
            byte[] t_ary_original = System.Text.Encoding.ASCII.GetBytes(text);
            return Convert.ToBase64String(t_obj_ICript.TransformFinalBlock(t_ary_original, 0, t_ary_original.Length));
        }

        /// <summary>
        /// Compares text to a secret SHA1 hash string
        /// </summary>
        /// <param name="p_str_texto">Texto to compare with</param>
        /// <param name="p_str_encriptado">Hash encoded text</param>
        /// <returns>true if the text is the same SHA1 encripted string</returns>
        private static bool fp_bol_esIgualTextoHASH(string p_str_texto, string p_str_encriptado)
        {
            // "SHA1Managed" names a hash provider instance in the Enterprise Library
            // configuration. Creation and comparison must use the same name, or a hash made here
            // will not compare equal.
            return Microsoft.Practices.EnterpriseLibrary.Security.Cryptography.Cryptographer.CompareHash("SHA1Managed", p_str_texto, p_str_encriptado);
        }

        /// <summary>
        /// Encodes the text with the hash provider SHA1Managed
        /// </summary>
        /// <param name="p_str_dato">Text to encode</param>
        /// <returns>Hash encoded string</returns>
        private static string fp_str_crearHASH(string p_str_dato)
        {
            return Microsoft.Practices.EnterpriseLibrary.Security.Cryptography.Cryptographer.CreateHash("SHA1Managed", p_str_dato);
        }

        /// <summary>
        /// Concats and encrypts username and password to authenticate a client request.
        /// </summary>
        /// <param name="p_str_usuario">User name</param>
        /// <param name="p_str_clave">Password</param>
        /// <param name="p_str_token">Token</param>
        /// <returns>The concatenated and encrypted authentication data</returns>
        private string fp_str_encriptarAutenticacion(string p_str_usuario, string p_str_clave, string p_str_token, string p_str_licencia)
        {
            string r_str_retorno = "";
            // This is the double-quote character.
            char t_chr_sinComillas = '\u0022';

            // Concat the cclient username and its password
            r_str_retorno = "usr=" + p_str_usuario;
            // Encrypt the concat data with the license key
            r_str_retorno = System.Web.HttpUtility.UrlEncode(f_str_encriptar(r_str_retorno + "clv=" + p_str_clave, p_str_licencia));
            // Concat the client authentication token 
            r_str_retorno = r_str_retorno + "tkn=" + p_str_token;
            // Build the new signature string removing quotes
            return r_str_retorno.Replace(t_chr_sinComillas.ToString(), String.Empty);
        }



        #region Miembros de ICriptografia

        /// <summary>
        /// Desencripta la peticion de autenticacion HTTP del client utilizando RSA
        /// </summary>
        /// <param name="p_str_usuario">User login name</param>
        /// <param name="p_str_contrasenia">User password</param>
        /// <param name="p_str_posx">Encrypted authentication data</param>
        /// <returns>null string if no error or the error description</returns>
        public string f_str_desencriptarLogin(ref string p_str_usuario, ref string p_str_contrasenia, string p_str_posx)
        {
            // The public interface members only delegate to their private counterparts.
            return fp_str_desencriptarLogin(ref p_str_usuario, ref p_str_contrasenia, p_str_posx);
        }

        /// <summary>
        /// Encripta un password con el serial del xml
        /// </summary>
        /// <param name="p_str_texto">Text to be encrypted</param>
        /// <param name="p_str_llave">Key to encrypt the text</param>
        /// <returns>the encrypted text</returns>
        public string f_str_encriptarSerial(string p_str_texto, string p_str_llave)
        {
            return fp_str_encriptarSerial(p_str_texto, p_str_llave);
        }


        /// <summary>
        ///  Crea un challenge string usando bytes aleatorios
        ///  y la llave secreta para autenticar el servicio web
        /// </summary>
        /// <param name="p_salt">byte[] var to build with the random numbers</param>
        /// <param name="p_str_challenger">output string challenge</param>
        public void s_createChallengeString(ref byte[] p_salt, ref string p_str_challenger)
        {
            sp_createChallengeString(ref p_salt, ref p_str_challenger);
        }

        /// <summary>
        /// Gets a specific RSA crypto parameter
        /// </summary>
        /// <param name="p_enu_RSA">Enumerated RSA crypto parameter selection</param>
        /// <returns>Hexadecimal string with the RSA parameter requested</returns>
        public string f_str_getRSA(enu_RSA p_enu_RSA)
        {
            return fp_str_getRSA(p_enu_RSA);
        }

        /// <summary>
        /// Desencripta un texto usando la llave secreta de la sesion
        /// </summary>
        /// <param name="text">xml string para desencriptar</param>
        /// <param name="p_licencia">external secret key</param>
        /// <returns>unencrypted xml string</returns>
        public string f_str_decriptar(string text, string p_licencia)
        {
            return fp_str_decriptar(text, p_licencia);
        }
        /// <summary>
        /// Encripta un texto usando la llave secreta de la sesion
        /// </summary>
        /// <param name="text">Text string</param>
        /// <param name="p_licencia">external secret key</param>
        /// <returns>encrypted text</returns>
        public string f_str_encriptar(string text, string p_licencia)
        {
            return fp_str_encriptar(text, p_licencia);
        }

        /// <summary>
        /// Returns true if text is the secret encrypted string
        /// </summary>
        /// <param name="p_str_texto">Text to compare</param>
        /// <param name="p_str_encriptado">Encrypted text</param>
        /// <returns>true if it is the same as the encrypted text</returns>
        public bool f_bol_esIgualTextoHASH(string p_str_texto, string p_str_encriptado)
        {
            return fp_bol_esIgualTextoHASH(p_str_texto, p_str_encriptado);
        }

        /// <summary>
        /// Encode the text with the hash provider SHA1Managed
        /// </summary>
        /// <param name="p_str_dato">Text to encode</param>
        /// <returns></returns>
        public string f_str_crearHASH(string p_str_dato)
        {
            return fp_str_crearHASH(p_str_dato);
        }

        public string f_str_encriptarAutenticacion(string p_str_usuario, string p_str_clave, string p_str_token, string p_str_licencia)
        {
            return fp_str_encriptarAutenticacion(p_str_usuario, p_str_clave, p_str_token, p_str_licencia);
        }


        #endregion
    }
}
