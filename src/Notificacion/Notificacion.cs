/*
 * Sends notifications and email for one eid. Notifications are JSON posts to an HTTP service set
 * in app settings, one per contact device of a work order's client. f_enviarCorreo sends through
 * System.Net.Mail with SMTP settings from general parameters, and it stages base64 attachments as
 * temporary files that it deletes afterwards. f_enviarCorreoGSuite loads sender settings from
 * gen_envioCorreo, gets a Google service-account token through f_obtenerSACI, and sends with
 * EASendMail, attaching bytes from memory.
 */
using capadatos;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan.Modelos;
using samm_logica;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using System.Threading;
using Google.Apis.Auth.OAuth2;
using System.Data;
using EASendMail;
using System.Configuration;

namespace renrevan.Notificacion
{
    class Notificacion : INotificacion
    {
        private string m_str_eid;
        private string m_str_uid;
        private int m_int_idUsuario = 0;
        private ConsultaBD a_consultaBD { get; }


        public Notificacion(int idUsuarioActual, string eid, string uid)
        {
            m_str_eid = eid;
            // The uid argument is not kept; this field takes the result of the licence object's
            // f_str_obtenerLicencia(false) instead.
            m_str_uid = FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false);
            m_int_idUsuario = idUsuarioActual;
            a_consultaBD = new ConsultaBD();
        }

        /// <summary>
        /// Returns the service's response body as text. A WebException on the response comes back
        /// as its text instead of being thrown, but failures while opening or writing the request
        /// stream propagate.
        /// </summary>
        string f_str_enviarNotificacion(string to, string title, string body)
        {
            string userNotificacion = ConfigurationManager.AppSettings["userNotificacion"];
            string passwordNotificacion = ConfigurationManager.AppSettings["passwordNotificacion"];
            string t_str_usuarioPassword = userNotificacion + ":" + passwordNotificacion;

            // Basic credentials are user:password in base64; for example, user a and password b
            // give a:b, which is sent as YTpi. The bytes come from Encoding.Default.
            t_str_usuarioPassword = Convert.ToBase64String(Encoding.Default.GetBytes(t_str_usuarioPassword));

            var request = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["urlServicioNotificacion"]);

            string postData = "{\"to\":\"" + to + "\",\"title\":\"" + title + "\",\"body\":\"" + body + "\"}";

            request.Method = "POST";
            request.ContentType = "application/json";
            request.Accept = "application/json";
            request.Headers.Set("Authorization",
                "Basic " + t_str_usuarioPassword);

            // The body is written and the stream closed before GetResponse, which sends the
            // request.
            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(postData);
                streamWriter.Flush();
                streamWriter.Close();
            }

            try
            {
                using (var resp = request.GetResponse())
                using (var stream = resp.GetResponseStream())
                {
                    if (stream == null) return "";
                    using (var sr = new StreamReader(stream))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            catch (WebException ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Does nothing for an order id of 0 or below. Otherwise it finds the order's client
        /// through doc_documento and notifies each of that client's contacts that has a non-empty
        /// device id; for example, order 57 makes the body end with ot 57.
        /// </summary>
        public void s_notificaReporteAcliente(int p_int_idOt)
        {
            if (p_int_idOt > 0)
            {
                int t_int_idCliente = new doc_documento(p_int_idOt, -1).a_int_id_tercero_cliente;
                // The column list aliases the device column as idDisp, which is the name the loop
                // reads.
                DataTable t_dtt_contactosClienteDispositivo = ter_contacto.f_dttter_contactos("id_tercero=" + t_int_idCliente + " and seg_usuario_idDispositivo!=''", "", "id, seg_usuario_idDispositivo idDisp", m_str_eid);

                string t_str_enviarNotificaciones = "";
                foreach (DataRow fila in t_dtt_contactosClienteDispositivo.Rows)
                {
                    // There is one call per row, so a device that appears on two contact rows is
                    // notified twice.
                    t_str_enviarNotificaciones += f_str_enviarNotificacion((string)fila["idDisp"],"Reporte técnico realizado", "Se ha realizado un servicio sobre la ot " + p_int_idOt.ToString());
                }
            }
        }

        /// <summary>
        /// Sends one HTML email using host, port, account, password and SSL flag read from general
        /// parameters in group otros. It returns respuesta.ok only after Send returns, and any
        /// failure propagates as an exception.
        /// </summary>
        public respuesta f_enviarCorreo(renrevan.Modelos.CorreoModel p_obj_correoModel)
        {
            string t_str_usuario = Aplicacion.f_str_parametroGeneral(enu_config.smtpCuentaEmisora.ToString(), "otros", m_str_eid);
            List<string> listadoArchivosMemoria = new List<string>();
            string rutabase = System.AppDomain.CurrentDomain.BaseDirectory;

            using (System.Net.Mail.SmtpClient t_cliente = new System.Net.Mail.SmtpClient())
            {
                t_cliente.Host = Aplicacion.f_str_parametroGeneral(enu_config.smtpHost.ToString(), "otros", m_str_eid);
                // int.Parse throws when the stored port is empty or not numeric.
                t_cliente.Port = int.Parse(Aplicacion.f_str_parametroGeneral(enu_config.smtpPuerto.ToString(), "otros", m_str_eid));
                t_cliente.UseDefaultCredentials = false;
                t_cliente.DeliveryMethod = SmtpDeliveryMethod.Network;
                t_cliente.Credentials = new System.Net.NetworkCredential(t_str_usuario,
                    Aplicacion.f_str_parametroGeneral(enu_config.smtpClaveSeguridad.ToString(), "otros", m_str_eid));
                // SSL is on only when the parameter is exactly 1.
                t_cliente.EnableSsl = Aplicacion.f_str_parametroGeneral(enu_config.smtpEnableSsl.ToString(), "otros", m_str_eid) == "1";

                // The sender is the SMTP account itself; the body arrives base64-encoded and is
                // decoded as UTF-8 HTML.
                using (MailMessage t_mailMessage = new MailMessage() { From = new System.Net.Mail.MailAddress(t_str_usuario), Subject = p_obj_correoModel.m_str_asunto, IsBodyHtml = true, Body = Miscelanea.f_str_base64ToString(p_obj_correoModel.m_str_cuerpo, Encoding.UTF8), BodyEncoding = Encoding.UTF8, SubjectEncoding = Encoding.UTF8 })
                {
                    #region "Asignación receptores y copias"
                    // Blank recipients are dropped, while bcc entries are added without that
                    // check.
                    p_obj_correoModel.m_str_receptores.Where(receptor => !String.IsNullOrWhiteSpace(receptor)).ToList().ForEach(receptor => t_mailMessage.To.Add(receptor));
                    p_obj_correoModel.m_str_bcc.ForEach(bcc => t_mailMessage.Bcc.Add(bcc));
                    #endregion
                    try
                    {
                        #region "Archivos adjuntos"
                        if (p_obj_correoModel != null)
                        {
                            foreach (ArchivoCorreoModel t_archivo in p_obj_correoModel.m_str_archivos)
                            {
                                // Skips a file whose last backslash segment equals the Name of an
                                // attachment already added; for example, C:\docs\a.pdf is compared
                                // as a.pdf.
                                if (!t_mailMessage.Attachments.Where(x => x.Name == t_archivo.m_str_nombre.Split('\\').Last()).Any())
                                {
                                    string t_str_rutaArchivo = "";
                                    // Without base64 content the name is treated as a disk path,
                                    // and a missing file aborts the whole send.
                                    if (t_archivo.m_str_base64 == null)
                                    {
                                        t_str_rutaArchivo = t_archivo.m_str_nombre;
                                        if (!File.Exists(t_str_rutaArchivo)) throw new Exception("No existe el archivo: " + t_str_rutaArchivo);
                                    }
                                    else
                                    {
                                        // Base64 content is written under plantillas\temp\correo\
                                        // below the application base directory. An error string
                                        // aborts the send, and the written path is recorded so the
                                        // finally block can delete it.
                                        string t_str_error = FabricaArchivo.f_obj_obtenerArchivo().f_str_generarArchivo(false, t_archivo.m_str_nombre, rutabase + @"plantillas\temp\correo\", t_archivo.m_str_base64, out byte[] _, out t_str_rutaArchivo);
                                        if (t_str_error.Length > 0) throw new Exception(t_str_error);
                                        listadoArchivosMemoria.Add(t_str_rutaArchivo);
                                    }
                                    if (!String.IsNullOrWhiteSpace(t_str_rutaArchivo))
                                    {
                                        // Each attachment carries media type text/plain and a
                                        // display and file name from the original-name lookup with
                                        // the model's file identifier. The file's own timestamps
                                        // are copied into the disposition.
                                        System.Net.Mail.Attachment data = new System.Net.Mail.Attachment(t_str_rutaArchivo, "text/plain");
                                        string t_str_nombreArchivoOriginal = FabricaArchivo.f_obj_obtenerArchivo().f_str_obtenerNombreOriginalArchivo(t_archivo.m_str_nombre, p_obj_correoModel.m_str_identificadorArchivos);
                                        data.Name = t_str_nombreArchivoOriginal;
                                        ContentDisposition disposition = data.ContentDisposition;
                                        disposition.FileName = t_str_nombreArchivoOriginal;
                                        disposition.CreationDate = File.GetCreationTime(t_str_rutaArchivo);
                                        disposition.ModificationDate = File.GetLastWriteTime(t_str_rutaArchivo);
                                        disposition.ReadDate = File.GetLastAccessTime(t_str_rutaArchivo);
                                        t_mailMessage.Attachments.Add(data);
                                    }
                                }
                            }
                        }
                        if (t_cliente.Host == "smtp.office365.com")
                        {
                            t_cliente.TargetName = "STARTTLS/smtp.office365.com";
                        }
                        // Sets TLS 1.2 process-wide through ServicePointManager, not just for this
                        // client.
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                        t_cliente.Send(t_mailMessage);
                        #endregion
                    }
                    catch (Exception t_excepcion)
                    {
                        throw t_excepcion;
                    }
                    finally
                    {
                        // Disposing the message first frees its attachment file handles, so the
                        // temporary files can then be deleted. Only generated files are deleted,
                        // never caller-supplied paths.
                        t_mailMessage.Dispose();
                        listadoArchivosMemoria.Where(t_str_ruta => File.Exists(t_str_ruta)).ToList().ForEach(t_str_ruta =>
                        {
                            File.Delete(t_str_ruta);
                        });
                    }
                    return respuesta.ok;
                }
            }
        }

        /// <summary>
        /// Sends HTML email with EASendMail over XOAUTH2, using a Google service-account token for
        /// the sender tied to the model's gen_envioCorreo record. Attachments skip temporary files
        /// and the duplicate-name check, and errors propagate as exceptions.
        /// </summary>
        public respuesta f_enviarCorreoGSuite(renrevan.Modelos.CorreoModel p_obj_correoGSuiteModel)
        {
            // Rows[0] throws when no gen_envioCorreo row has the given id.
            DataRow t_dtr_envioCorreo = a_consultaBD.f_dtt_datosXtabla("gen_envioCorreo", $"id = {p_obj_correoGSuiteModel.m_int_idEnvioCorreo}",
                "id, id_remitenteCorreo, " +
                "gen_remitenteCorreo_cuentaCertificado, gen_remitenteCorreo_archivoCertificado, gen_remitenteCorreo_credenciales, " +
                "gen_remitenteCorreo_remitenteCorreo, gen_remitenteCorreo_servidor, gen_remitenteCorreo_puerto",
                m_str_eid).Rows[0];

            int t_int_idRemitenteCorreo = int.Parse(t_dtr_envioCorreo["id_remitenteCorreo"].ToString());
            // A sender id of 0 is rejected with an error|-prefixed message.
            if(t_int_idRemitenteCorreo == 0) throw new Exception("error|No existe remitente correo para el envio de correo dado");

            // Column cuentaCertificado becomes the service-account id, archivoCertificado the file
            // name, and credenciales the certificate password, all of which are passed to
            // f_obtenerSACI.
            string t_str_archivoCertificado = t_dtr_envioCorreo["gen_remitenteCorreo_cuentaCertificado"].ToString();
            string t_str_archivoCertificadoNombre = t_dtr_envioCorreo["gen_remitenteCorreo_archivoCertificado"].ToString();
            string t_str_archivoCertificadoClavePrivada = t_dtr_envioCorreo["gen_remitenteCorreo_credenciales"].ToString();
            string t_str_gSuiteUsuario = t_dtr_envioCorreo["gen_remitenteCorreo_remitenteCorreo"].ToString();
            string t_str_gSuiteServidor = t_dtr_envioCorreo["gen_remitenteCorreo_servidor"].ToString();
            int t_int_gSuitePuerto = int.Parse(t_dtr_envioCorreo["gen_remitenteCorreo_puerto"].ToString());
            string t_str_rutaArchivoCertificado = @"{0}archivos\gen_remitenteCorreo\{1}\{2}";
            string t_str_rutaSitioPrincipal = ConfigurationManager.AppSettings["ubicacionSitioPrincipal"].ToString();
            // A trailing backslash is added if it is missing; for example, site D:\web, sender 3
            // and file k.p12 give D:\web\archivos\gen_remitenteCorreo\3\k.p12.
            t_str_rutaSitioPrincipal += (t_str_rutaSitioPrincipal.EndsWith(@"\") ? "" : @"\");

            t_str_rutaArchivoCertificado = string.Format(t_str_rutaArchivoCertificado, t_str_rutaSitioPrincipal, t_int_idRemitenteCorreo, t_str_archivoCertificadoNombre);

            ServiceAccountCredential credential = new ServiceAccountCredential(f_obtenerSACI(t_str_rutaArchivoCertificado, t_str_archivoCertificadoClavePrivada, t_str_archivoCertificado, t_str_gSuiteUsuario));

            // Blocks on Result to get the token, and a false result aborts before any SMTP
            // connection is made.
            if (!credential.RequestAccessTokenAsync(CancellationToken.None).Result)
            {
                throw new InvalidOperationException("Access token failed.");
            }

            SmtpServer SmtpServer = new SmtpServer(t_str_gSuiteServidor, t_int_gSuitePuerto);
            SmtpServer.ConnectType = SmtpConnectType.ConnectTryTLS;
            SmtpServer.User = t_str_gSuiteUsuario;
            // Under XOAUTH2 the access token takes the place of a password.
            SmtpServer.Password = credential.Token.AccessToken;
            SmtpServer.AuthType = SmtpAuthType.AuthXOAUTH2;

            AddressCollection t_receptores = new AddressCollection();
            p_obj_correoGSuiteModel.m_str_receptores.ForEach(receptor => t_receptores.Add(receptor));

            SmtpMail t_smtpMail = new SmtpMail("TryIt")
            {
                From = t_str_gSuiteUsuario,
                To = t_receptores,
                ReplyTo = p_obj_correoGSuiteModel.m_str_responderA,
                Subject = p_obj_correoGSuiteModel.m_str_asunto,
                HtmlBody = Miscelanea.f_str_base64ToString(p_obj_correoGSuiteModel.m_str_cuerpo, Encoding.UTF8)
            };

            // Bytes come from File.ReadAllBytes on the name when base64 is null, and otherwise
            // from decoding the base64; either kind of failure throws before sending.
            p_obj_correoGSuiteModel.m_str_archivos.ForEach(x => t_smtpMail.AddAttachment(FabricaArchivo.f_obj_obtenerArchivo().f_str_obtenerNombreOriginalArchivo(x.m_str_nombre, p_obj_correoGSuiteModel.m_str_identificadorArchivos), (x.m_str_base64 == null ? File.ReadAllBytes(x.m_str_nombre) : Convert.FromBase64String(x.m_str_base64))));
            new EASendMail.SmtpClient().SendMail(SmtpServer, t_smtpMail);
            return respuesta.ok;
        }

        /// <summary>
        /// Builds the initializer for the service account, impersonating the given email with the
        /// full Gmail scope. A path ending in .p12 loads a password-protected certificate, and one
        /// ending in .json reads private_key from the file. The checks are case-sensitive, and any
        /// other ending returns null.
        /// </summary>
        ServiceAccountCredential.Initializer f_obtenerSACI(string p_str_rutaCertificado, string p_str_clavePrivada, string p_str_serviceAccount, string p_str_emailGSuite)
        {
            ServiceAccountCredential.Initializer SACI = null;
            if (p_str_rutaCertificado.EndsWith(".p12"))
            {
                // Loaded as exportable so that FromCertificate can read its private key.
                var certificado = new X509Certificate2(p_str_rutaCertificado, p_str_clavePrivada, X509KeyStorageFlags.Exportable);
                SACI = new ServiceAccountCredential.Initializer(p_str_serviceAccount)
                {
                    User = p_str_emailGSuite,
                    Scopes = new[] { "https://mail.google.com/" },
                }.FromCertificate(certificado);
            }
            else if(p_str_rutaCertificado.EndsWith(".json"))
            {
                string t_str_contenidoCertificado = FabricaArchivo.f_obj_obtenerArchivo().f_str_leerArchivoTxt(p_str_rutaCertificado, out string t_str_error, false);
                // A read error or a blank file becomes an error|-prefixed exception, carrying the
                // read error text when there is one.
                if(!string.IsNullOrEmpty(t_str_error) || string.IsNullOrWhiteSpace(t_str_contenidoCertificado))
                {
                    throw new Exception($"error|{(!string.IsNullOrEmpty(t_str_error) ? t_str_error : "Archivo certificado vacio")}");
                }
                
                // A file without private_key yields null here.
                string t_str_clavePrivada = JObject.Parse(t_str_contenidoCertificado)["private_key"]?.ToString(); 
                SACI = new ServiceAccountCredential.Initializer(p_str_serviceAccount)
                {
                    User = p_str_emailGSuite,
                    Scopes = new[] { "https://mail.google.com/" },
                }.FromPrivateKey(t_str_clavePrivada);
            }
            return SACI;
        }
    }
}
