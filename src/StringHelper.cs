using System;
using System.Text;

namespace renrevan
{
    /// <summary>
    /// Conversions between bytes and texts (hexadecimal, Base64, ASCII) for Criptografia.
    /// </summary>
    internal static class StringHelper
    {
        /// <summary>The bytes of a Base64 text.</summary>
        public static byte[] FromBase64(string p_str_texto)
        {
            return Convert.FromBase64String(p_str_texto);
        }

        /// <summary>A byte array as a Base64 text.</summary>
        public static string ToBase64(byte[] p_ary_bytes)
        {
            return Convert.ToBase64String(p_ary_bytes);
        }

        /// <summary>The bytes of a hexadecimal text, two digits a byte.</summary>
        public static byte[] HexStringToBytes(string p_str_hex)
        {
            byte[] t_ary_bytes = new byte[p_str_hex.Length / 2];
            for (int i = 0; i < t_ary_bytes.Length; i++)
                t_ary_bytes[i] = Convert.ToByte(p_str_hex.Substring(2 * i, 2), 16);
            return t_ary_bytes;
        }

        /// <summary>A byte array as a hexadecimal text, two upper-case digits a byte.</summary>
        public static string BytesToHexString(byte[] p_ary_bytes)
        {
            StringBuilder t_sb_hex = new StringBuilder(p_ary_bytes.Length * 2);
            foreach (byte t_byt_byte in p_ary_bytes)
                t_sb_hex.Append(t_byt_byte.ToString("X2"));
            return t_sb_hex.ToString();
        }

        /// <summary>The ASCII text of a byte array.</summary>
        public static string ASCIIBytesToString(byte[] p_ary_bytes)
        {
            return Encoding.ASCII.GetString(p_ary_bytes);
        }
    }
}
