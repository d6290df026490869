/*
 * Wraps an RSA provider whose key is loaded from an XML key file; InitCrypto must run before any
 * other member, since until then the provider field is null.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace renrevan
{
    public class RSACrypto
    {

        private RSACryptoServiceProvider _sp;

        public RSACrypto()
        { 
            
        }
        public RSAParameters ExportParameters(bool includePrivateParameters)
        {
            return _sp.ExportParameters(includePrivateParameters);
        }

        public void InitCrypto(string keyFileName)
        {
            CspParameters cspParams = new CspParameters();
            cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
            _sp = new RSACryptoServiceProvider(cspParams);

            //Read key from a file
            StreamReader reader = new StreamReader(keyFileName);
            string keytxt = reader.ReadToEnd();

            reader.Close();

            _sp.FromXmlString(keytxt);
        }

        //Encrypt
        public byte[] Encrypt(string txt)
        {

            System.Text.ASCIIEncoding ByteConverter = new System.Text.ASCIIEncoding();
            int l_size = ByteConverter.GetByteCount(txt);
            byte[] data = ByteConverter.GetBytes(txt);

            // Passing false selects PKCS#1 v1.5 padding, so the ASCII bytes must fit in the key's
            // modulus size minus 11; Decrypt must use the same padding and a key file that holds
            // the private part.
            return _sp.Encrypt(data, false);
        }

        //Decrypt
        public byte[] Decrypt(byte[] txt)
        {
            return _sp.Decrypt(txt, false);
        }
    }
}
