/*
 * Plain property bags with no logic. CorreoModel holds text fields, two string lists, an int id
 * and a list of ArchivoCorreoModel, each pairing a name with a base64 string.
 */
using samm_logica;
using System.Collections.Generic;

namespace renrevan.Modelos
{
    public class CorreoModel
    {
        public string m_str_asunto { get; set; }
        public string m_str_cuerpo { get; set; }
        public List<string> m_str_receptores { get; set; }
        public List<string> m_str_bcc { get; set; }
        public string m_str_responderA { get; set; }
        public List<ArchivoCorreoModel> m_str_archivos { get; set; }
        public int m_int_idEnvioCorreo { get; set; }
        public string m_str_identificadorArchivos { get; set; }
    }

    public class ArchivoCorreoModel
    {
        public string m_str_nombre { get; set; }
        public string m_str_base64 { get; set; }
    }
}
