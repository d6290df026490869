/*
 * Sends notification email through SMTP settings that are looked up per p_str_eid, and builds the
 * list of people a document can be mailed to. The template overload of f_str_enviarEMail fills
 * numbered placeholders in the body, makes image paths absolute and marks the body as HTML. It
 * then hands the message to the core overload, which configures the SMTP client, adds the support
 * address as a blind copy, fills in a missing sender, sends, and reports any failure as text
 * instead of throwing. f_dtt_obtenerCorreos merges several queries into one three-column table
 * through f_dtt_llenarTabla, first from sources common to every document and then by document
 * type. Every member is static and no state is kept between calls.
 */
using System;
using System.Text;
using System.Web;
using System.Data;

using System.Net.Mail;
using System.Text.RegularExpressions;
using capadatos.samm_datos;
using samm_logica;

namespace renrevan.Utilitario {
    public class Correo {

        /// <summary>
        /// Setea los parámetros básicos y realiza el envió del correo
        /// </summary>
        /// <param name="p_msg_mensaje">objeto de clase MailMessage (sistem.net.mail)</param>
        /// <returns>Error que se produjo o vacio si no ocurrió error</returns>
        public static string f_str_enviarEMail(MailMessage p_msg_mensaje, string p_str_eid) {
            string l_str_error = "";
            // The SMTP host comes from the "smtp" general parameter of the "otros" group for this
            // eid; the client is not disposed here.
            System.Net.Mail.SmtpClient l_Var_servidorSMTP = new System.Net.Mail.SmtpClient(Aplicacion.f_str_parametroGeneral(enu_config.smtp.ToString(),"otros",p_str_eid));
            // SSL is on only when the stored parameter is exactly "1"; any other value, including
            // an empty one, leaves it off.
            bool l_bool_sll = (Aplicacion.f_str_parametroGeneral(enu_config.smtp_sll.ToString(), "otros", p_str_eid) == "1" ? true : false);
            string l_str_usuario = Aplicacion.f_str_parametroGeneral(enu_config.smtp_usuario.ToString(), "otros", p_str_eid);
            string l_str_clave = Aplicacion.f_str_parametroGeneral(enu_config.smtp_clave.ToString(), "otros", p_str_eid);
            try {
                l_Var_servidorSMTP.EnableSsl = l_bool_sll;

                // The configured port is read only when SSL is on; without SSL the client keeps
                // its default port, and a non-numeric port value makes Convert.ToInt32 throw,
                // which the catch turns into the returned message.
                if (l_bool_sll) {
                    //Seguridad SLL 
                    l_Var_servidorSMTP.Port = System.Convert.ToInt32(Aplicacion.f_str_parametroGeneral(enu_config.smtp_puerto.ToString(), "otros", p_str_eid));
                }

                // Credentials are attached only when a password is configured; with an empty
                // password the message is sent without authentication and the user parameter is
                // ignored at this step.
                if (!string.IsNullOrEmpty(l_str_clave)) {
                    l_Var_servidorSMTP.Credentials = new System.Net.NetworkCredential(l_str_usuario, l_str_clave);
                }
                // UTF-8 for subject and body keeps accented characters intact in the sent message.
                p_msg_mensaje.SubjectEncoding = Encoding.UTF8;
                p_msg_mensaje.BodyEncoding = Encoding.UTF8;

                // The support address is added as a hidden copy only if it passes
                // f_bln_esMailValido, so an invalid or empty support address is silently skipped
                // rather than failing the send.
                s_agregarDestinatario(p_msg_mensaje.Bcc, Aplicacion.f_str_correoSoporte());

                // A sender set by the caller is kept; otherwise the SMTP user name doubles as the
                // From address, and if that value is not a valid address the MailAddress
                // constructor throws and the error is returned as text.
                if (p_msg_mensaje.From == null) {
                    p_msg_mensaje.From = new System.Net.Mail.MailAddress(Aplicacion.f_str_parametroGeneral(enu_config.smtp_usuario.ToString(), "otros", p_str_eid));
                }


                l_Var_servidorSMTP.Send(p_msg_mensaje);
            } catch (Exception ex) {
                // The outer message is returned, with the inner one appended after "-//-" when
                // present, e.g. "Failure sending mail.-//-Unable to connect to the remote server".
                l_str_error = ex.Message;
                if (ex.InnerException != null) {
                    l_str_error += "-//-" + ex.InnerException.Message;
                }
            }
            return l_str_error;
        }

        /// <summary>
        /// Adds one address to a recipient collection only when it looks like an email; any error,
        /// including a null address reaching Regex.IsMatch, is rethrown with the method name and
        /// the address prefixed for context.
        /// </summary>
        private static void s_agregarDestinatario(MailAddressCollection p_objV_correos, string p_str_direccion) {
            try {
                if (f_bln_esMailValido(p_str_direccion)) {
                    p_objV_correos.Add(p_str_direccion);
                }
            } catch (Exception ex) {
                throw new Exception("Correo, s_agregarDestinatario: " + p_str_direccion + "--" + ex.Message);
            }
        }

        public static bool f_bln_esMailValido(string p_str_mail) {
            return System.Text.RegularExpressions.Regex.IsMatch(p_str_mail, @"^([\w-\.]+)@((\[[0-9]{1,3}" + @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");

        }
        /// <summary>
        /// Crea el email y lo envia
        /// </summary>
        /// <param name="p_msg_mensaje">Mensaje con los destinatarios y el asunto</param>
        /// <param name="p_strCuerpo">Cuerpo del mail en texto o en Html</param>
        /// <param name="p_strV_parametros">Arreglo con los parametros del documento</param>
        /// <returns>Error que se produjo o vacio si no ocurrió error</returns>
        public static string f_str_enviarEMail(MailMessage p_msg_mensaje, string p_strCuerpo, string[] p_strV_parametros, string p_str_eid) {
            // Placeholders are replaced in index order, so with parameters {"A-1", "hoy"} the text
            // "Doc [0] del [1]" becomes "Doc A-1 del hoy"; a value that itself contains a later
            // placeholder such as "[1]" is replaced again in the following pass, and "[10]" is not
            // touched when "[1]" is replaced because the closing bracket differs.
            for (int i = 0; i < p_strV_parametros.Length; i++) {
                //Reemplaza, valores del correo [0], [1], [2]...
                p_strCuerpo = p_strCuerpo.Replace("[" + i + "]", p_strV_parametros[i]);
            }
            // Relative image paths used by the templates are rewritten against the site URL so the
            // images resolve when the email is opened outside the web application.
            p_strCuerpo = p_strCuerpo.Replace("../../images/correo/", Miscelanea.f_str_sitioWeb() + "/images/correo/");
            p_msg_mensaje.Body = p_strCuerpo;
            // The body is always treated as HTML, even when the template is plain text.
            p_msg_mensaje.IsBodyHtml = true;

            // Delegates sending, support copy, sender default and error reporting to the core
            // overload, so its empty-or-message return value is passed through unchanged.
            return f_str_enviarEMail(p_msg_mensaje, p_str_eid);
        }
        /// <summary>
        /// Verifica si el estado del tipo de documento tiene alguna regla de correo
        /// </summary>
        public static bool f_bol_tienaReglaXEstado(int p_int_estadoDocumento, string p_str_eid)
        {
            // True when at least one row exists with an active flag, a strategy greater than zero
            // and this document state id; the state id is concatenated into the filter text.
            return gen_envioCorreo.f_dttgen_envioCorreos("estrategia > 0 and active=1 and id_estadoTipodocumento=" + p_int_estadoDocumento, "", "", p_str_eid).Rows.Count > 0;
        }
        /// <summary>
        /// Obtienes los correos para difundir el documento
        /// </summary>
        public static DataTable f_dtt_obtenerCorreos(int p_int_idDocumento, int p_int_usuarioActual, string p_str_eid)
        {
            // The result has three string columns: the label of the recipient group, the display
            // name and the address.
            DataTable l_dtt_destinatarios = new DataTable();
            // Loads the document to get its id, client, provider and subtype; the subtype in turn
            // decides which type-specific sources are added in the switch below.
            doc_documento l_obj_documento = new doc_documento(p_int_idDocumento, p_int_usuarioActual);
            doc_subtipoDocumento l_obj_subtipo = new doc_subtipoDocumento(l_obj_documento.a_int_id_subtipoDocumento, p_int_usuarioActual);
            //columnas de la tabla  
            DataColumn l_colDt1 = new DataColumn();
            DataColumn l_colDt2 = new DataColumn();
            DataColumn l_colDt3 = new DataColumn();
            l_colDt1.ColumnName = "tipodestinatario";
            l_colDt1.DataType = System.Type.GetType("System.String");
            l_dtt_destinatarios.Columns.Add(l_colDt1);

            l_colDt2.ColumnName = "destinatario";
            l_colDt2.DataType = System.Type.GetType("System.String");
            l_dtt_destinatarios.Columns.Add(l_colDt2);

            l_colDt3.ColumnName = "correo";
            l_colDt3.DataType = System.Type.GetType("System.String");
            l_dtt_destinatarios.Columns.Add(l_colDt3);

            //los contactos del documento
            DataTable l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id in (select id_contacto as id from view_doc_documento_contacto where id_documento=" + l_obj_documento.a_int_id + ")", "", "contacto,email", p_str_eid);
            // Contacts linked directly to the document, limited to rows with accesoActivo = 0,
            // like every contact query in this method.
            l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, p_str_eid);

            //los contactos del cliente
            l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id not in (select id_contacto as id from view_ter_contacto_sucursal) and id_tercero=" + l_obj_documento.a_int_id_tercero_cliente, "", "contacto,email", p_str_eid);
            l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "contactosCliente"));

            //Los contactos del proveedor
            l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id_tercero=" + l_obj_documento.a_int_id_tercero_proveedor, "", "contacto,email", p_str_eid);
            l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "contactosProveedor"));

            //El proveedor
            l_dtt_aux = ter_tercero.f_dttter_terceros("id=" + l_obj_documento.a_int_id_tercero_proveedor, "", "tercero as contacto,email", p_str_eid);
            l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "proveedor"));

            //El cliente
            l_dtt_aux = ter_tercero.f_dttter_terceros("id=" + l_obj_documento.a_int_id_tercero_cliente, "", "tercero as contacto,email", p_str_eid);
            l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "cliente"));

            // Each supported document type loads its own document object to find the branch and
            // the users involved; any other type falls through to default and gets only the common
            // recipients.
            switch (l_obj_subtipo.a_int_id_tipoDocumento) {
                case (int)enu_tipoDocumento.solicitud://Solicitud
                    doc_documento_solicitud l_obj_solicitud = new doc_documento_solicitud(l_obj_documento.a_int_id, p_int_usuarioActual);
                    l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id in (select id_contacto as id from view_ter_contacto_sucursal where id_sucursal=" + l_obj_solicitud.a_int_id_sucursal + ")", "", "contacto, Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "contactosSucursal"));
                    l_dtt_aux = ter_sucursal.f_dttter_sucursales("id=" + l_obj_solicitud.a_int_id_sucursal, "", "sucursal as contacto,Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "sucursal"));
                    // The request itself contributes a row whose name is the document code and
                    // whose address is the email stored on the request.
                    l_dtt_aux = doc_documento_solicitud.f_dttdoc_documento_solicitudes("id=" + l_obj_solicitud.a_int_id, "", "[doc_documento_solicitud_documento_codigo] as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_tituloPagina", "forms_doc_documento_solicitud"));
                    break;
                case (int)enu_tipoDocumento.ot://Orden de servicio
                    doc_documento_ot l_obj_OT = new doc_documento_ot(l_obj_documento.a_int_id, p_int_usuarioActual);
                    // Service orders add the coordinating user and every user scheduled on the
                    // order through the programming view, besides branch contacts, the branch and
                    // the order's own email.
                    l_dtt_aux = seg_usuario.f_dttseg_usuarios("id=" + l_obj_OT.a_int_id_usuario_coordinador, "", "nombre as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "coordinadorServicio"));
                    l_dtt_aux = seg_usuario.f_dttseg_usuarios("id in (select id_usuario as id from view_ort_programacion where [id_documento.ot]=" + l_obj_OT.a_int_id + ")", "", "nombre as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "tecnicosProgramados"));
                    l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id in (select id_contacto as id from view_ter_contacto_sucursal where id_sucursal=" + l_obj_OT.a_int_id_sucursal + ")", "", "contacto, Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "contactosSucursal"));
                    l_dtt_aux = ter_sucursal.f_dttter_sucursales("id=" + l_obj_OT.a_int_id_sucursal, "", "sucursal as contacto,Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "sucursal"));
                    l_dtt_aux = doc_documento_ot.f_dttdoc_documento_otes("id=" + l_obj_OT.a_int_id, "", "[doc_documento_ot_documento_codigo] as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_tituloPagina", "forms_doc_documento_ot"));
                    break;
                case (int)enu_tipoDocumento.requisicion://Requisición
                    doc_documento_requisicion l_obj_requisicion = new doc_documento_requisicion(l_obj_documento.a_int_id, p_int_usuarioActual);
                    l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id in (select id_contacto as id from view_ter_contacto_sucursal where id_sucursal=" + l_obj_requisicion.a_int_id_sucursal + ")", "", "contacto, Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "contactosSucursal"));
                    l_dtt_aux = ter_sucursal.f_dttter_sucursales("id=" + l_obj_requisicion.a_int_id_sucursal, "", "sucursal as contacto,Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "sucursal"));
                    break;
                case (int)enu_tipoDocumento.cotizacion://Cotización
                    doc_documento_cotizacion l_obj_cotizacion = new doc_documento_cotizacion(l_obj_documento.a_int_id, p_int_usuarioActual);
                    // Quotes add the commercial advisor, the branch contacts, the branch and the
                    // quote's own email.
                    l_dtt_aux = seg_usuario.f_dttseg_usuarios("id=" + l_obj_cotizacion.a_int_id_usuario_asesor, "", "nombre as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "asesorComercial"));
                    l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id in (select id_contacto as id from view_ter_contacto_sucursal where id_sucursal=" + l_obj_cotizacion.a_int_id_sucursal + ")", "", "contacto, Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "contactosSucursal"));
                    l_dtt_aux = ter_sucursal.f_dttter_sucursales("id=" + l_obj_cotizacion.a_int_id_sucursal, "", "sucursal as contacto,Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "sucursal"));
                    l_dtt_aux = doc_documento_cotizacion.f_dttdoc_documento_cotizaciones("id=" + l_obj_cotizacion.a_int_id, "", "[doc_documento_cotizacion_documento_codigo] as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "cotizacion"));
                    break;
                case (int)enu_tipoDocumento.entrada://Entrada de inventario
                    doc_documento_entrada l_obj_entrada = new doc_documento_entrada(l_obj_documento.a_int_id, p_int_usuarioActual);
                    // Inventory entries and, in the next case, inventory dispatches share the same
                    // recipients: branch contacts, the branch, the receiving user and the carrier
                    // third party.
                    l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id in (select id_contacto as id from view_ter_contacto_sucursal where id_sucursal=" + l_obj_entrada.a_int_id_sucursal + ")", "", "contacto, Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "contactosSucursal"));
                    l_dtt_aux = ter_sucursal.f_dttter_sucursales("id=" + l_obj_entrada.a_int_id_sucursal, "", "sucursal as contacto,Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "sucursal"));
                    l_dtt_aux = seg_usuario.f_dttseg_usuarios("id=" + l_obj_entrada.a_int_id_usuario_recibe, "", "nombre as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "usuarioRecibe"));
                    l_dtt_aux = ter_tercero.f_dttter_terceros("id=" + l_obj_entrada.a_int_id_tercero_transportador, "", "tercero as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "terceroTransportador"));
                    break;
                case (int)enu_tipoDocumento.salida://Remisión de inventario
                    doc_documento_salida l_obj_salida = new doc_documento_salida(l_obj_documento.a_int_id, p_int_usuarioActual);
                    l_dtt_aux = ter_contacto.f_dttter_contactos("accesoActivo = 0 and id in (select id_contacto as id from view_ter_contacto_sucursal where id_sucursal=" + l_obj_salida.a_int_id_sucursal + ")", "", "contacto, Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "contactosSucursal"));
                    l_dtt_aux = ter_sucursal.f_dttter_sucursales("id=" + l_obj_salida.a_int_id_sucursal, "", "sucursal as contacto,Email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "sucursal"));
                    l_dtt_aux = seg_usuario.f_dttseg_usuarios("id=" + l_obj_salida.a_int_id_usuario_recibe, "", "nombre as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "usuarioRecibe"));
                    l_dtt_aux = ter_tercero.f_dttter_terceros("id=" + l_obj_salida.a_int_id_tercero_transportador, "", "tercero as contacto, email", p_str_eid);
                    l_dtt_destinatarios = f_dtt_llenarTabla(l_dtt_destinatarios, l_dtt_aux, Aplicacion.f_str_textoRecurso("res_controles", "terceroTransportador"));
                    break;
                default:
                    break;
            }
            // Rows with an empty address are filtered out; duplicates are kept, so the same
            // address can appear under several recipient groups.
            l_dtt_destinatarios.DefaultView.RowFilter = "correo <> ''";
            // ToTable copies only the rows visible through the filter into a new table, leaving
            // the working table untouched.
            return l_dtt_destinatarios.DefaultView.ToTable();
        }

        /// <summary>
        /// Une en una sola tabla con el nuevo indicador
        /// </summary>
        private static DataTable f_dtt_llenarTabla(DataTable p_dttTotal, DataTable p_dttnueva, string p_str_tipodestinatario) {
            // An empty source leaves the total table unchanged.
            if (p_dttnueva.Rows.Count > 0) {
                foreach (DataRow item in p_dttnueva.Rows) {
                    DataRow drFila = p_dttTotal.NewRow();
                    // Every appended row is tagged with the same group label, which lets the
                    // caller show where each address came from.
                    drFila["tipodestinatario"] = p_str_tipodestinatario;
                    drFila["destinatario"] = item["contacto"];
                    drFila["correo"] = item["email"];
                    p_dttTotal.Rows.Add(drFila);
                }
            }
            return p_dttTotal;
        }
    }
}
