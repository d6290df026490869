using System;
using System.Data;
using System.IO;
using System.Net.Mail;
using capadatos.samm_datos;
using renrevan;
using Utilitario = renrevan.Utilitario;

namespace samm_logica.samm_notificacion
{
    /// <summary>
    /// The mail that tells a document's recipients about its change of state, sent through the
    /// company's SMTP server (renrevan.Utilitario.Correo).
    /// </summary>
    public class Correo
    {
        private readonly string m_str_sitioWeb;
        private readonly string m_str_eid;

        /// <summary>p_str_sitioWeb: the address of the web site the mail links to; eid: the company.</summary>
        public Correo(string p_str_sitioWeb, string eid)
        {
            m_str_sitioWeb = p_str_sitioWeb ?? "";
            m_str_eid = eid;
        }

        /// <summary>Whether the company sends mail at all: it has an SMTP server set (gen_config, module otros, smtp).</summary>
        public bool f_bol_validarEnviodeCorreos()
        {
            return renrevan.Aplicacion.f_str_parametroGeneral(enu_config.smtp.ToString(), "otros", m_str_eid).Trim() != "";
        }

        /// <summary>
        /// Mails the document's change to its current state, when a mail rule of the company asks for
        /// it for that state (gen_envioCorreo). Recipients: the addresses of column correo of
        /// p_dtt_correosAlternativos when it has rows, else those of the document
        /// (renrevan.Utilitario.Correo.f_dtt_obtenerCorreos); invalid ones are left out. The subject is
        /// p_str_asunto, or "prefix-number: state" when empty; the files of p_strV_rutaReporte and
        /// p_strV_rutaAdjuntos go attached; p_str_responderA, when a valid address, is the reply
        /// address; p_str_token, when given, is added to the site's link. Returns "" (also when no rule
        /// or no recipient asks for a mail) or the error text.
        /// </summary>
        public string f_str_enviarCorreoCambioEstado(doc_documento p_ent_documento, string p_str_asunto, string p_str_uid, int p_int_idUsuario, DataTable p_dtt_correosAlternativos, string[] p_strV_rutaReporte, string[] p_strV_rutaAdjuntos, string p_str_responderA, string p_str_token)
        {
            if (!Utilitario.Correo.f_bol_tienaReglaXEstado(p_ent_documento.a_int_id_estadoTipoDocumento, m_str_eid)) return "";
            DataTable t_dtt_correos = p_dtt_correosAlternativos != null && p_dtt_correosAlternativos.Rows.Count > 0 ? p_dtt_correosAlternativos
                : Utilitario.Correo.f_dtt_obtenerCorreos(p_ent_documento.a_int_id, p_int_idUsuario, m_str_eid);
            string t_str_columna = t_dtt_correos.Columns.Contains("correo") ? "correo" : t_dtt_correos.Columns[0].ColumnName;

            using (MailMessage t_msg = new MailMessage())
            {
                foreach (DataRow t_drw in t_dtt_correos.Rows)
                {
                    string t_str_correo = t_drw[t_str_columna].ToString().Trim();
                    if (Utilitario.Correo.f_bln_esMailValido(t_str_correo) && !t_msg.To.Contains(new MailAddress(t_str_correo))) t_msg.To.Add(t_str_correo);
                }
                if (t_msg.To.Count == 0) return "";
                if (!string.IsNullOrEmpty(p_str_responderA) && Utilitario.Correo.f_bln_esMailValido(p_str_responderA)) t_msg.ReplyToList.Add(p_str_responderA);
                foreach (string[] t_strV_rutas in new[] { p_strV_rutaReporte, p_strV_rutaAdjuntos })
                    foreach (string t_str_ruta in t_strV_rutas ?? new string[0])
                    {
                        if (!File.Exists(t_str_ruta)) return "No existe el adjunto " + t_str_ruta;
                        t_msg.Attachments.Add(new Attachment(t_str_ruta));
                    }

                doc_estadoTipoDocumento t_obj_estado = new doc_estadoTipoDocumento(p_ent_documento.a_int_id_estadoTipoDocumento, p_int_idUsuario);
                string t_str_documento = p_ent_documento.a_str_prefijo + "-" + p_ent_documento.a_int_documento_numero;
                string t_str_motivo = p_ent_documento.a_int_id_motivoestado > 0 ? " (" + new doc_motivoestado(p_ent_documento.a_int_id_motivoestado, p_int_idUsuario).a_str_motivoestado + ")" : "";
                t_msg.Subject = string.IsNullOrEmpty(p_str_asunto) ? t_str_documento + ": " + t_obj_estado.a_str_estadoTipoDocumento : p_str_asunto;
                string t_str_enlace = m_str_sitioWeb + (string.IsNullOrEmpty(p_str_token) ? "" : "/?token=" + Uri.EscapeDataString(p_str_token));
                return Utilitario.Correo.f_str_enviarEMail(t_msg, "<p>El documento [0] pasó al estado [1][2].</p>" + (t_str_enlace == "" ? "" : "<p><a href='[3]'>[3]</a></p>"),
                    new[] { t_str_documento, t_obj_estado.a_str_estadoTipoDocumento, t_str_motivo, t_str_enlace }, m_str_eid);
            }
        }
    }
}
