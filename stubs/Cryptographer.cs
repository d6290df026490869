// STAND-IN for Enterprise Library's Cryptographer (Microsoft.Practices.EnterpriseLibrary.Security.Cryptography),
// which no package registry serves. It has only the two members the project calls, always with the hash
// instance "SHA1Managed": CreateHash gives Base64(salt + SHA1(salt + UTF-8 text)) with a random 16-byte
// salt, and CompareHash takes the salt back from the stored hash and hashes the text again.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Practices.EnterpriseLibrary.Security.Cryptography
{
    /// <summary>Salted SHA-1 hashes under the hash instance name "SHA1Managed".</summary>
    public static class Cryptographer
    {
        private const int LongitudSal = 16;

        /// <summary>A salted hash of the text, as Base64.</summary>
        public static string CreateHash(string hashInstance, string plaintext)
        {
            byte[] sal = new byte[LongitudSal];
            using (RandomNumberGenerator aleatorio = RandomNumberGenerator.Create())
                aleatorio.GetBytes(sal);
            return Convert.ToBase64String(ConSal(hashInstance, sal, plaintext));
        }

        /// <summary>True when hashedText is a hash that CreateHash made of plaintext.</summary>
        public static bool CompareHash(string hashInstance, string plaintext, string hashedText)
        {
            byte[] guardado = Convert.FromBase64String(hashedText);
            if (guardado.Length <= LongitudSal)
                return false;
            byte[] sal = new byte[LongitudSal];
            Buffer.BlockCopy(guardado, 0, sal, 0, LongitudSal);
            return Convert.ToBase64String(ConSal(hashInstance, sal, plaintext)) == hashedText;
        }

        /// <summary>The salt followed by SHA1(salt + text).</summary>
        private static byte[] ConSal(string hashInstance, byte[] sal, string plaintext)
        {
            if (hashInstance != "SHA1Managed")
                throw new ArgumentException("Hash instance not configured: " + hashInstance, nameof(hashInstance));
            byte[] texto = Encoding.UTF8.GetBytes(plaintext);
            byte[] entrada = new byte[sal.Length + texto.Length];
            Buffer.BlockCopy(sal, 0, entrada, 0, sal.Length);
            Buffer.BlockCopy(texto, 0, entrada, sal.Length, texto.Length);
            byte[] resumen;
            using (SHA1Managed sha1 = new SHA1Managed())
                resumen = sha1.ComputeHash(entrada);
            byte[] salida = new byte[sal.Length + resumen.Length];
            Buffer.BlockCopy(sal, 0, salida, 0, sal.Length);
            Buffer.BlockCopy(resumen, 0, salida, sal.Length, resumen.Length);
            return salida;
        }
    }
}
