/*
 * Checks the cryptography object from FabricaCriptografia in four areas: RSA login decryption,
 * challenge strings, password hashes and license-keyed symmetric encryption. For the login, a
 * client key is built from the exported modulus and exponent; each challenge string is hashed from
 * a salt and the private exponent. The RSA key lives in a file shared by all tests, and the static
 * initializers create that file when it is absent. A test that deletes the file or swaps the key
 * restores it in a finally block, so later tests still find the same key.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using renrevan;
using Xunit;

public class CriptografiaTests : System.IDisposable
{
    // f_str_encriptarAutenticacion goes through System.Web (see BaseDatos.Configuracion).
    public void Dispose() { BaseDatos.Configuracion(); }

    /// <summary>The installation's RSA key, which the singleton reads on its first use: the file made here once, or the one found.
    /// The path is built as the code builds it (the test host's base directory has no closing separator).</summary>
    static readonly string Ruta = (AppDomain.CurrentDomain.BaseDirectory + "plantillas\\seguridad\\Seguridadpr.xml").Replace('\\', Path.DirectorySeparatorChar);
    /// <summary>
    /// Must stay below Ruta: static initializers run in declaration order, and Clave reads Ruta.
    /// </summary>
    static readonly string ClaveXml = Clave();
    internal static string Clave()
    {
        // Writes a 1024-bit key pair, private part included, only when no file exists yet; later
        // runs reuse that file.
        if (!File.Exists(Ruta))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Ruta));
            using (var rsa = new RSACryptoServiceProvider(1024)) File.WriteAllText(Ruta, rsa.ToXmlString(true));
        }
        return File.ReadAllText(Ruta);
    }
    /// <summary>
    /// Two uppercase hex digits per byte, the form f_str_getRSA returns. Bytes reverses it, so
    /// "0A1B" gives 0x0A, 0x1B.
    /// </summary>
    internal static string Hex(byte[] b) => string.Concat(b.Select(x => x.ToString("X2")));
    internal static byte[] Bytes(string hex) => Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();

    ICriptografia cripto = FabricaCriptografia.f_obj_obtenerCriptografia();

    [Fact]
    public void LoginCifradoPorElCliente()
    {
        // Only the public exponent and modulus are imported, as a client would have them.
        var publica = new RSAParameters { Exponent = Bytes(cripto.f_str_getRSA(enu_RSA.E)), Modulus = Bytes(cripto.f_str_getRSA(enu_RSA.M)) };
        string usuario = "", clave = "";
        using (var cliente = new RSACryptoServiceProvider())
        {
            cliente.ImportParameters(publica);
            // The plaintext is a challenge, the Base64 user and the Base64 password, separated by
            // backslashes. It is encrypted with PKCS#1 v1.5 padding (the false argument) and sent
            // as hex.
            string login = "reto\\" + Convert.ToBase64String(Encoding.ASCII.GetBytes("ana")) + "\\" + Convert.ToBase64String(Encoding.ASCII.GetBytes("s3cr3t"));
            Assert.Equal("", cripto.f_str_desencriptarLogin(ref usuario, ref clave, Hex(cliente.Encrypt(Encoding.ASCII.GetBytes(login), false))));
        }
        Assert.Equal(("ana", "s3cr3t"), (usuario, clave));
        // Text that is not hex ciphertext fails with the credentials message, and the refs are
        // left as they were.
        Assert.StartsWith("Falla en la autenticación. No se encuentran las credenciales. [", cripto.f_str_desencriptarLogin(ref usuario, ref clave, "XYZW"));
    }

    [Fact]
    public void ParametrosRSAYReto()
    {
        using (var rsa = new RSACryptoServiceProvider())
        {
            rsa.FromXmlString(ClaveXml);
            RSAParameters p = rsa.ExportParameters(true);
            // The exported private exponent must equal the D of the key file.
            Assert.Equal(Hex(p.D), cripto.f_str_getRSA(enu_RSA.D));
            byte[] sal = new byte[64];
            string reto = null;
            // The expected challenge is the Base64 of SHA-1 over the salt left in the buffer
            // followed by D. With 1024 bits that is 64 + 128 = 192 bytes of input.
            cripto.s_createChallengeString(ref sal, ref reto);
            using (var sha1 = new SHA1Managed())
                Assert.Equal(Convert.ToBase64String(sha1.ComputeHash(sal.Concat(p.D).ToArray())), reto);
            // With a 2048-bit key the salt and the private exponent pass 255 bytes.
            var campo = cripto.GetType().GetField("param", BindingFlags.NonPublic | BindingFlags.Instance);
            object antes = campo.GetValue(cripto);
            using (var rsa2048 = new RSACryptoServiceProvider(2048))
            {
                RSAParameters p2 = rsa2048.ExportParameters(true);
                campo.SetValue(cripto, p2);
                try { cripto.s_createChallengeString(ref sal, ref reto); }
                finally { campo.SetValue(cripto, antes); }
                using (var sha1 = new SHA1Managed())
                    Assert.Equal(Convert.ToBase64String(sha1.ComputeHash(sal.Concat(p2.D).ToArray())), reto);
            }
        }
        Assert.True(cripto.f_bol_existeArchivoEncripcionLogin());
        // Deleting the file makes the existence check false and all three RSA parts read as empty.
        // The finally writes the same key back for the other tests.
        File.Delete(Ruta);
        try
        {
            Assert.False(cripto.f_bol_existeArchivoEncripcionLogin());
            Assert.Equal("", cripto.f_str_getRSA(enu_RSA.E) + cripto.f_str_getRSA(enu_RSA.M) + cripto.f_str_getRSA(enu_RSA.D));
        }
        finally { File.WriteAllText(Ruta, ClaveXml); }
    }

    [Fact]
    public void HashYCifradoConLicencia()
    {
        string hash = cripto.f_str_crearHASH("clave1");
        // The hash must match the same password and reject a different one.
        Assert.True(cripto.f_bol_esIgualTextoHASH("clave1", hash));
        Assert.False(cripto.f_bol_esIgualTextoHASH("clave2", hash));

        const string licencia = "SAMM-0001-ABCD-2024";
        string xml = "<licencia><usuarios>5</usuarios></licencia>";
        // The license string is the key; the round trip must return the exact XML.
        string cifrado = cripto.f_str_encriptar(xml, licencia);
        Assert.NotEqual(xml, cifrado);
        Assert.Equal(xml, cripto.f_str_decriptar(cifrado, licencia));
        // A serial encrypted with its own method decrypts with the general method under the same
        // key.
        Assert.Equal("serial-123", cripto.f_str_decriptar(cripto.f_str_encriptarSerial("serial-123", "llave"), "llave"));

        // The result is the URL-escaped ciphertext, then tkn= and the token. Decrypted, it is usr=
        // followed by the user and clv= followed by the password, with no separator.
        string[] partes = cripto.f_str_encriptarAutenticacion("ana", "s3cr3t", "tok9", licencia).Split(new[] { "tkn=" }, StringSplitOptions.None);
        Assert.Equal("tok9", partes[1]);
        Assert.Equal("usr=anaclv=s3cr3t", cripto.f_str_decriptar(Uri.UnescapeDataString(partes[0]), licencia));
    }
}
