/*
 * Manages two kinds of signature: contact signatures (gen_firmaContacto), each guarded by a hashed
 * access code, and object signatures (gen_firma), tied to a row by idobjeto and tabla. Creating a
 * contact signature first checks that no other contact's hash matches the access code. It then
 * updates that contact's existing record or inserts a new one. Signing an object can swap in the
 * stored image of whichever contact of the document's client matches the access code. A gen_firma
 * is registered only when that object and table has no active signature. Most results are "ok|id"
 * or "fallo|message", and a few paths return plain message text.
 */
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using samm_logica;
using renrevan.Modelos.Utilitario;
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace renrevan
{
    internal class Firmas : IFirmas
    {
        private int t_int_usuarioActual = 0;
        /// <summary>
        /// Used to hash new access codes and to compare a plain code against stored hashes; only
        /// hashes are ever stored.
        /// </summary>
        private ICriptografia t_obj_criptografias = FabricaCriptografia.f_obj_obtenerCriptografia();
        private string t_str_licencia = FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false);
        private string t_str_eid = "";
        public Firmas(string p_str_eid, int p_int_usuarioActual)
        {
            t_int_usuarioActual = p_int_usuarioActual;
            t_str_eid = p_str_eid;
        }
        #region FP

        /// <summary>
        /// Runs the lookup in consulta mode, so a non-zero result means some other contact already
        /// uses this code. A duplicate returns "fallo|codigoAccesoExistente". Otherwise the
        /// signature is saved and the call returns "ok|id" or "fallo|error".
        /// </summary>
        private string fp_str_crearFirma(int p_int_contacto, string p_str_codigoacceso, byte[] p_by_firma)

        {
            string l_str_mensaje = "";
            if (fp_int_obtenerFirmaporCodigoAcceso(p_int_contacto, true,p_str_codigoacceso) == 0)
            {
                DataTable l_dtt_firmas = fp_dtt_consultarFirmas("id_contacto=" + p_int_contacto.ToString(), "", "");
                gen_firmaContacto l_obj_firma;
                if (l_dtt_firmas.Rows.Count > 0)
                {
                    // Only the first existing row for the contact is loaded, so the contact's
                    // record is updated rather than duplicated.
                    l_obj_firma = new gen_firmaContacto(Convert.ToInt32(l_dtt_firmas.Rows[0]["id"]), t_int_usuarioActual);
                }
                else
                {
                    l_obj_firma = new gen_firmaContacto(t_int_usuarioActual);
                }
                l_obj_firma.a_bol_active = true;
                l_obj_firma.a_int_id_contacto = p_int_contacto;
                l_obj_firma.a_str_archivobinario = p_by_firma;
                l_obj_firma.a_str_codigoacceso = t_obj_criptografias.f_str_crearHASH(p_str_codigoacceso);
                if (l_obj_firma.a_int_id == 0)
                {
                    l_str_mensaje = l_obj_firma.f_strInsertar(t_str_licencia, t_str_eid);
                }
                else
                {
                    l_str_mensaje = l_obj_firma.f_strActualizar();
                }
                // An empty string from the insert or update counts as success.
                if (l_str_mensaje.Equals(""))
                {
                    l_str_mensaje = respuesta.ok.ToString() + "|" + l_obj_firma.a_int_id.ToString();
                }
                else
                {
                    l_str_mensaje = respuesta.fallo.ToString() + "|" + l_str_mensaje;
                }
            }
            else
            {
                l_str_mensaje = respuesta.fallo.ToString() + "|" + "codigoAccesoExistente";
            }
            return l_str_mensaje;
        }
        /// <summary>
        /// With a non-empty access code, the caller's image bytes are replaced by the stored image
        /// of the matching contact. If no contact matches, the resource text errorCodigoAcceso is
        /// returned as is, with no "fallo|" prefix, and nothing is registered. With an empty code,
        /// the given bytes are used directly.
        /// </summary>
        private string fp_str_firmarObjeto(int p_int_idObjeto, string p_str_tabla, string p_str_codigoAcceso, byte[] p_by_firma, bool p_bol_ajustar= true, string p_str_codigoFirma="") 
        {
            string l_mensaje = "";
            if (!p_str_codigoAcceso.Equals(""))
            {
                int l_int_id = 0;
                // The table name is compared to the type name without regard to case.
                if (p_str_tabla.ToLower().Equals(typeof(ort_reporteTecnico).Name.ToLower()))
                {
                    // For a technical report, the ids to search come from the ot documents of its
                    // programming rows. They are tried in order, and the first one with a matching
                    // contact wins.
                    string l_str_ot = Miscelanea.f_str_campoToComas(ort_programacion.f_dttort_programaciones("id_reportetecnico=" + p_int_idObjeto.ToString(), "", "[id_documento.ot] as ot", ""), "ot");
                    foreach (string l_ot in l_str_ot.Split(",".ToCharArray()))
                    {
                        l_int_id = fp_int_obtenerFirmaporCodigoAcceso(int.Parse(l_ot), false, p_str_codigoAcceso);
                        if (l_int_id > 0) { break; }
                    }
                }
                else 
                {
                    l_int_id = fp_int_obtenerFirmaporCodigoAcceso(p_int_idObjeto, false, p_str_codigoAcceso);
                }
                if (l_int_id > 0)
                {
                    // The contact record is loaded only to read its stored binary. Its user
                    // argument is -1.
                    gen_firmaContacto l_firma =new gen_firmaContacto(l_int_id,-1);
                    p_by_firma = l_firma.a_str_archivobinario;
                }
                else
                {
                    l_mensaje = Aplicacion.f_str_textoRecurso("res_mensajes", "errorCodigoAcceso");
                }
            }
            if (l_mensaje.Equals(""))
            { 
                // An empty format makes the stored file name end in jpg, and the signing time is
                // the current time.
                l_mensaje = fp_str_registrarFirma(p_int_idObjeto, p_str_tabla, p_str_codigoAcceso, p_by_firma, p_bol_ajustar, p_str_codigoFirma, "", DateTime.Now);

            }

            return l_mensaje;
        }
        /// <summary>
        /// Refuses with the existefirma message, returned as "fallo|text", when the object and
        /// table already has an active signature. Otherwise it optionally adjusts the image, builds
        /// a file name and inserts the gen_firma.
        /// </summary>
        private string fp_str_registrarFirma(int p_int_idObjeto, 
                                             string p_str_tabla, 
                                             string p_str_codigoAcceso, 
                                             byte[] p_by_firma, 
                                             bool p_bol_ajustar, 
                                             string p_str_codigo, 
                                             string p_str_formato,
                                             DateTime p_dat_fechaFirma)

        {
            string l_mensaje = "";
            gen_firma l_firma = new gen_firma(t_int_usuarioActual);
            MiscelaneaImagen l_imagenes = new MiscelaneaImagen();
            // Single quotes in the table name are doubled so the name stays inside the SQL
            // literal, and a null name is treated as empty.
            if (f_dtt_consultarFirmasDeObjetos("active=1 and idobjeto=" + p_int_idObjeto.ToString() + " and tabla='" + (p_str_tabla ?? "").Replace("'", "''") + "'", "", "").Rows.Count == 0)
            {
                // The adjustment receives the signing date as text in the current culture's
                // default format.
                if (p_bol_ajustar) { p_by_firma = l_imagenes.f_by_ajustarImagen(p_by_firma, p_dat_fechaFirma.ToString()); }
                // A MIME-style format keeps only the part after the slash, so "image/png" becomes
                // "png".
                if (p_str_formato.Contains("/")) { p_str_formato = p_str_formato.Split("/".ToCharArray())[1].ToString(); }
                l_firma.a_dat_fecha_fh = p_dat_fechaFirma;
                l_firma.a_int_idobjeto = p_int_idObjeto;
                // The file name is a generated key (argument 7), a dot and the format, or "jpg"
                // when no format is given.
                l_firma.a_str_firma = Seguridad.f_str_GenerarClave(7) + "." + ((p_str_formato != "") ? p_str_formato : "jpg");
                l_firma.a_str_archivobinario = p_by_firma;
                l_firma.a_str_firma_codigo = p_str_codigo;
                l_firma.a_str_tabla = p_str_tabla;
                l_mensaje = l_firma.f_strInsertar(t_str_licencia, t_str_eid); 
            }
            else 
            {
                l_mensaje = Aplicacion.f_str_textoRecurso("res_mensajes", "existefirma"); 
            }
           
            if (l_mensaje.Equals(""))
            {
                l_mensaje = respuesta.ok.ToString() + "|" + l_firma.a_int_id.ToString();
            }
            else
            {
                l_mensaje = respuesta.fallo.ToString() + "|" + l_mensaje;
            }
            return l_mensaje;
        }
        private DataTable fp_dtt_consultarFirmas(string p_str_filtro, string p_str_orden, string p_str_campos)
        {
            return gen_firmaContacto.f_dttgen_firmaContactos(p_str_filtro, p_str_orden, p_str_campos);
        }
        /// <summary>
        /// In consulta mode p_int_id is a contact id, and the candidates are all coded signatures
        /// of other contacts. Otherwise p_int_id is a document id, and the candidates are coded
        /// signatures of active contacts of that document's client. Each stored hash is checked
        /// against the plain code in turn. The id of the first match is returned, or 0 if none
        /// matches.
        /// </summary>
        private int fp_int_obtenerFirmaporCodigoAcceso(int p_int_id, bool p_bol_esConsulta, string p_str_codigoAcceso)
        {
            int l_int_retorno = 0;
            string l_str_filtro = "";
            if (!p_bol_esConsulta)
            {
                l_str_filtro = "codigoacceso <>''  and " +
                " id_contacto in( select id from ter_contacto where active=1 " +
                " and id_tercero in(select id_tercero_cliente from doc_documento where active=1 and id=" + p_int_id.ToString() + "))";
            }
            else 
            {
                l_str_filtro = "codigoacceso <>''  and  id_contacto not in (" + p_int_id.ToString() + ")";
            }
            DataTable l_dtt_contactos = fp_dtt_consultarFirmas(l_str_filtro,"", "");
            if (l_dtt_contactos != null)
            {
                if (l_dtt_contactos.Rows.Count > 0)
                {
                    foreach (DataRow l_contacto in l_dtt_contactos.Rows)
                    {
                        if(t_obj_criptografias.f_bol_esIgualTextoHASH(p_str_codigoAcceso,l_contacto["codigoacceso"].ToString()))
                        {
                            l_int_retorno =int.Parse( l_contacto["id"].ToString());
                            break;
                        }
                    }
                }
            }

            return l_int_retorno;
        }
        /// <summary>
        /// Loads a full gen_firmaContacto, with user argument 0, for each coded signature among the
        /// active contacts of the document's client.
        /// </summary>
        private System.Collections.Generic.List<gen_firmaContacto> fp_lis_obtenerCodigoContacto(int p_int_id)
        {
            System.Collections.Generic.List<gen_firmaContacto> l_lis_retorno = new System.Collections.Generic.List<gen_firmaContacto>();
            gen_firmaContacto l_obj_contactosFirma = null;
            string l_str_filtro = "codigoacceso <>''  and " +
                     " id_contacto in( select id from ter_contacto where active=1 " +
                     " and id_tercero in(select id_tercero_cliente from doc_documento where active=1 and id=" + p_int_id.ToString() + "))";
            foreach (DataRow l_contacto in fp_dtt_consultarFirmas(l_str_filtro, "", "").Rows)
            {
                l_obj_contactosFirma=new gen_firmaContacto(int.Parse(l_contacto["id"].ToString()), 0);
                l_lis_retorno.Add(l_obj_contactosFirma);
            }

            return l_lis_retorno;
        }
        private bool fp_bol_tieneContactosporCodigoAcceso(int p_int_idDocumento)
        {
            // True when at least one such contact signature exists. Every record is loaded just to
            // be counted.
            return fp_lis_obtenerCodigoContacto(p_int_idDocumento).Count >0;
        }
        private DataTable fp_dtt_consultarFirmasDeObjetos(string p_str_filtro, string p_str_orden, string p_str_campos) 
        {
            return gen_firma.f_dttgen_firmas(p_str_filtro, p_str_orden, p_str_campos);
        }
        private string fp_str_firmarReporteTecnico(int p_int_idReporteTecnico, byte[] p_byt_firma, bool p_bol_ajustar, string p_str_codigoFirma) 
        {
            // An empty access code makes fp_str_firmarObjeto skip the contact lookup and register
            // the given bytes under the ort_reporteTecnico table name.
            return this.fp_str_firmarObjeto(p_int_idReporteTecnico, nameof(ort_reporteTecnico), string.Empty, p_byt_firma, p_bol_ajustar, p_str_codigoFirma);
        }
        #endregion
        #region AP
        public string f_str_crearFirma(int p_int_contacto, string p_str_codigoacceso, byte[] p_by_firma)
        {
            return fp_str_crearFirma(p_int_contacto,p_str_codigoacceso,p_by_firma);
        }
        public string f_str_firmarObjeto(int p_int_idObjeto, string p_str_tabla, string p_str_codigoAcceso, byte[] p_by_firma)
        {
            return fp_str_firmarObjeto(p_int_idObjeto, p_str_tabla, p_str_codigoAcceso, p_by_firma);
        }
        public string f_str_firmarObjeto(int p_int_idObjeto, string p_str_tabla, string p_str_codigoAcceso, byte[] p_by_firma, bool p_bol_ajustar, string p_str_codigo, string p_str_formato,DateTime p_dat_fecha)
        {
            return fp_str_registrarFirma(p_int_idObjeto, p_str_tabla, p_str_codigoAcceso, p_by_firma, p_bol_ajustar, p_str_codigo, p_str_formato, p_dat_fecha);
        }
        public DataTable f_dtt_consultarFirmas(string p_str_filtro, string p_str_orden, string p_str_campos)
        {
            return fp_dtt_consultarFirmas(p_str_filtro, p_str_orden, p_str_campos);
        }
        public bool f_bol_existeContactosConCodigoAcceso(int p_int_idDocumento)
        {
            return fp_bol_tieneContactosporCodigoAcceso(p_int_idDocumento);
        }
        public DataTable f_dtt_consultarFirmasDeObjetos(string p_str_filtro, string p_str_orden, string p_str_campos) 
        {
            return this.fp_dtt_consultarFirmasDeObjetos(p_str_filtro, p_str_orden, p_str_campos);
        }
        public string f_str_firmarReporteTecnico(int p_int_idReporteTecnico, string p_str_firmaBase64, bool p_bol_ajustar, string p_str_codigoFirma)
        {
            // A Base64 decoding error, or any other exception, comes back as "fallo|" followed by
            // the exception message instead of being thrown.
            try
            {
                return this.fp_str_firmarReporteTecnico(p_int_idReporteTecnico, Convert.FromBase64String(p_str_firmaBase64), p_bol_ajustar, p_str_codigoFirma);
            }
            catch(Exception eCatch)
            {
                return respuesta.fallo.ToString() + "|" + eCatch.Message;
            }
        }

        public string f_str_firmarReporteTecnico(int p_int_idReporteTecnico, byte[] p_byt_firma, bool p_bol_ajustar, string p_str_codigoFirma)
        {
            return this.fp_str_firmarReporteTecnico(p_int_idReporteTecnico,p_byt_firma,p_bol_ajustar,p_str_codigoFirma);
        }

        /// <summary>
        /// Decodes the stored binary into a bitmap and draws the signature date on it in black
        /// Arial 55, at point (90,90), using the invariant dd/MM/yyyy HH:mm:ss format. It then
        /// saves the image to p_str_path.
        /// </summary>
        public void f_img_FirmaStamp(gen_firma obj_firma, string p_str_path)
        {
            byte[] byt_firma = null;
            DateTime dat_fecha = DateTime.MinValue;

            int int_id = obj_firma.a_int_id;
            string str_firma = obj_firma.a_str_firma;
            byt_firma = obj_firma.a_str_archivobinario;
            dat_fecha = obj_firma.a_dat_fecha_fh;

            Bitmap bmap_img = (Bitmap)f_bin_aImagen(byt_firma);
            PointF obj_localizacion = new PointF(90, 90);
            using (Graphics obj_graficador = Graphics.FromImage(bmap_img))
            {
                using (System.Drawing.Font obj_fuente = new System.Drawing.Font("Arial", 55))
                {
                    obj_graficador.DrawString(dat_fecha.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                                    obj_fuente,
                                    System.Drawing.Brushes.Black, obj_localizacion);
                }
            }

            bmap_img.Save(p_str_path);
        }

        private Image f_bin_aImagen(byte[] p_bin)
        {
            // The stream is not disposed here, because an Image made by FromStream needs its
            // stream to stay open while the image is in use.
            MemoryStream ms = new MemoryStream(p_bin);
            return Image.FromStream(ms);
        }
        /// <summary>
        /// Expects a JSON object with idReporte, Base64 and CodigoFirma. All three must be present,
        /// because SelectToken yields null for a missing path and ToString is then called on it.
        /// </summary>
        public string f_str_firmarReporteTecnico(string p_str_request)
        {
            JObject request = JObject.Parse(p_str_request);

            string str_mensaje = "";

            int idReporte = int.Parse(request.SelectToken("idReporte").ToString());

            DataTable dtt_firmado = new ConsultaBD().f_dtt_datosXtabla(
                    "gen_firma",
                    string.Format("active=1 and idobjeto={0} and tabla='{1}'", idReporte, nameof(ort_reporteTecnico)),
                    "firma"
                );
            // The signature is decoded before the already-signed check, so invalid Base64 throws
            // here even for a signed report. This overload does not catch it.
            byte[] byt_firma = Convert.FromBase64String(request.SelectToken("Base64").ToString());
            bool bol_ajustar = true;
            string str_codigoFirma = request.SelectToken("CodigoFirma").ToString();

            // A report that already has an active signature gets plain Spanish text with no
            // "fallo|" prefix. Otherwise the image is always adjusted before it is registered.
            if (dtt_firmado.Rows.Count == 0)
            {
                str_mensaje = this.f_str_firmarReporteTecnico(idReporte, byt_firma, bol_ajustar, str_codigoFirma);
            }
            else
            {
                str_mensaje = "El reporte ya se encuentra firmado.";
            }

            return str_mensaje;
        }

        public ArchivoModel f_obj_obtenerFirmaXId(int p_int_idFirma)
        {
            DataTable dtt_firma = fp_dtt_consultarFirmasDeObjetos(string.Format("id = {0}", p_int_idFirma), string.Empty, string.Empty);

            // A missing row or a null or empty binary returns null, because DBNull.ToString()
            // yields an empty string.
            if (dtt_firma.Rows.Count == 0 ||
                string.IsNullOrEmpty(dtt_firma.Rows[0]["archivobinario"].ToString())
            )
            {
                return null;
            }

            // Nombre is the generated file name and Descripcion is the signature code.
            return new ArchivoModel()
            {
                Nombre = dtt_firma.Rows[0]["firma"].ToString(),
                Contenido = (byte[])dtt_firma.Rows[0]["archivobinario"],
                Descripcion = dtt_firma.Rows[0]["firma_codigo"].ToString()
            };
        }
        #endregion
    }
}
