using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace renrevan.Utilitario.WebServices
{
    /// <summary>
    /// OAuth 1.0 signer (RFC 5849): the value of the Authorization header of one request.
    /// </summary>
    public class OAuth10Base
    {
        /// <summary>
        /// Signs the request and returns "OAuth realm="..", oauth_consumer_key="..", ..,
        /// oauth_signature=".."". The base string holds the method, the URL without its query, and the
        /// oauth_ parameters with the query parameters of the URL, sorted. Signature methods:
        /// HMAC-SHA1 (when none is given), HMAC-SHA256 and PLAINTEXT; others throw. The version
        /// defaults to 1.0; realm and token are left out when empty. Nonce and timestamp are new
        /// on every call.
        /// </summary>
        public static string GenerateAuthorizationHeaderValue(Uri requestUrl, string consumerKey, string consumerSecret, string token, string tokenSecret, string httpMethod, string realm, string signatureMethod, string version)
        {
            string t_str_metodoFirma = string.IsNullOrEmpty(signatureMethod) ? "HMAC-SHA1" : signatureMethod.ToUpperInvariant();
            List<KeyValuePair<string, string>> t_lst_oauth = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("oauth_consumer_key", consumerKey ?? ""),
                new KeyValuePair<string, string>("oauth_nonce", Guid.NewGuid().ToString("N")),
                new KeyValuePair<string, string>("oauth_signature_method", t_str_metodoFirma),
                new KeyValuePair<string, string>("oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString()),
                new KeyValuePair<string, string>("oauth_version", string.IsNullOrEmpty(version) ? "1.0" : version)
            };
            if (!string.IsNullOrEmpty(token)) t_lst_oauth.Add(new KeyValuePair<string, string>("oauth_token", token));

            // Parameters of the base string: the oauth_ ones and those of the query, encoded and sorted by name, then value.
            IEnumerable<KeyValuePair<string, string>> t_ien_consulta = requestUrl.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2))
                .Select(p => new KeyValuePair<string, string>(Uri.UnescapeDataString(p[0]), p.Length > 1 ? Uri.UnescapeDataString(p[1]) : ""));
            string t_str_parametros = string.Join("&", t_lst_oauth.Concat(t_ien_consulta)
                .Select(p => new KeyValuePair<string, string>(fp_str_codificar(p.Key), fp_str_codificar(p.Value)))
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal)
                .Select(p => p.Key + "=" + p.Value));
            string t_str_base = (httpMethod ?? "GET").ToUpperInvariant() + "&" + fp_str_codificar(requestUrl.GetLeftPart(UriPartial.Path)) + "&" + fp_str_codificar(t_str_parametros);
            string t_str_clave = fp_str_codificar(consumerSecret ?? "") + "&" + fp_str_codificar(tokenSecret ?? "");

            string t_str_firma;
            switch (t_str_metodoFirma)
            {
                case "HMAC-SHA1":
                    using (HMACSHA1 t_hmac = new HMACSHA1(Encoding.ASCII.GetBytes(t_str_clave)))
                        t_str_firma = Convert.ToBase64String(t_hmac.ComputeHash(Encoding.ASCII.GetBytes(t_str_base)));
                    break;
                case "HMAC-SHA256":
                    using (HMACSHA256 t_hmac = new HMACSHA256(Encoding.ASCII.GetBytes(t_str_clave)))
                        t_str_firma = Convert.ToBase64String(t_hmac.ComputeHash(Encoding.ASCII.GetBytes(t_str_base)));
                    break;
                case "PLAINTEXT":
                    t_str_firma = t_str_clave;
                    break;
                default:
                    throw new NotSupportedException("Método de firma OAuth 1.0 no soportado: " + signatureMethod);
            }
            t_lst_oauth.Add(new KeyValuePair<string, string>("oauth_signature", t_str_firma));

            return "OAuth " + (string.IsNullOrEmpty(realm) ? "" : "realm=\"" + realm + "\", ")
                + string.Join(", ", t_lst_oauth.Select(p => p.Key + "=\"" + fp_str_codificar(p.Value) + "\""));
        }

        /// <summary>Percent-encoding of RFC 3986 over UTF-8: all but letters, digits and - . _ ~.</summary>
        private static string fp_str_codificar(string p_str_valor)
        {
            StringBuilder t_sbd = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(p_str_valor))
            {
                if ((b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9') || b == '-' || b == '.' || b == '_' || b == '~')
                    t_sbd.Append((char)b);
                else
                    t_sbd.Append('%').Append(b.ToString("X2"));
            }
            return t_sbd.ToString();
        }
    }
}
