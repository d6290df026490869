using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan.Utilitario;
using samm_logica;

namespace renrevan
{
    /// <summary>
    /// Users: login and sessions, roles by profile, administration from JSON, mail, permissions and
    /// menus. The user, company and uid given to the constructor are those of the authenticated
    /// caller; the members that take a user or a company as parameters need none of them.
    /// </summary>
    class Usuario : IUsuario
    {
        private int m_int_idUsuario;
        private string m_str_eid;
        private string m_str_uid;

        public Usuario() { }

        public Usuario(int p_int_idUsuario, string p_str_eid, string p_str_uid)
        {
            m_int_idUsuario = p_int_idUsuario;
            m_str_eid = p_str_eid;
            m_str_uid = p_str_uid;
        }

        #region InterpreteId
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador) { throw new NotImplementedException(); }
        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id) { throw new NotImplementedException(); }
        /// <summary>The id of the user with login identificador (any company), 0 when there is none.</summary>
        public int f_int_obtenerID(string identificador) { return new ConsultaBD().f_int_buscarValor("usuario", identificador, "seg_usuario"); }
        public string f_str_obtenerIdentificador(int ID) { throw new NotImplementedException(); }
        #endregion

        #region Autenticación y sesiones
        public est_VariablesAutenticacion f_est_validarUsuario(string p_str_login, string p_str_clave, string p_str_empresa, string p_str_sesion)
        {
            return f_est_validarUsuario(p_str_login, p_str_clave, p_str_empresa, p_str_sesion, null, null);
        }

        public est_VariablesAutenticacion f_est_validarUsuario(string p_str_login, string p_str_clave, string p_str_empresa, string p_str_sesion, string p_str_token)
        {
            return f_est_validarUsuario(p_str_login, p_str_clave, p_str_empresa, p_str_sesion, p_str_token, null);
        }

        /// <summary>
        /// Checks in order, stopping at the first that fails (str_mensaje tells which): the login
        /// exists, it belongs to company p_str_empresa, the password matches its hash, the access is
        /// active, the licence is active and its maximum of users not reached. The password's expiry
        /// only sets bln_cambiarClave. Then the session p_str_sesion is opened (int_id_sesion), the
        /// device, when given, is kept on the user, and bln_autenticado is set. The token is handed
        /// back in str_token; the password is checked with it too.
        /// </summary>
        public est_VariablesAutenticacion f_est_validarUsuario(string p_str_login, string p_str_clave, string p_str_empresa, string p_str_sesion, string p_str_token, string p_str_idDispositivo)
        {
            est_VariablesAutenticacion t_est = new est_VariablesAutenticacion();
            t_est.str_token = p_str_token;
            DataTable t_dtt_usuarios = seg_usuario.f_dtt_usuariosXLogin(p_str_login);
            t_est.bln_loginExiste = t_dtt_usuarios.Rows.Count > 0;
            if (!t_est.bln_loginExiste)
            {
                t_est.str_mensaje = "El usuario no existe";
                return t_est;
            }
            DataRow t_drw = t_dtt_usuarios.Rows.Cast<DataRow>().FirstOrDefault(r => r["eid"].ToString() == p_str_empresa);
            t_est.bln_empresaErronea = t_drw == null;
            if (t_est.bln_empresaErronea)
            {
                t_est.str_mensaje = "El usuario no pertenece a la empresa";
                return t_est;
            }
            seg_usuario t_obj_usuario = new seg_usuario(Convert.ToInt32(t_drw["id"]), Convert.ToInt32(t_drw["id"]));
            if (string.IsNullOrEmpty(t_obj_usuario.a_str_clave) || !FabricaCriptografia.f_obj_obtenerCriptografia().f_bol_esIgualTextoHASH(p_str_clave ?? "", t_obj_usuario.a_str_clave))
            {
                t_est.str_mensaje = "La clave no es correcta";
                return t_est;
            }
            t_est.int_id_usuario = t_obj_usuario.a_int_id;
            t_est.int_id_perfil = t_obj_usuario.a_int_id_perfil;
            t_est.bln_accesoActivo = t_obj_usuario.a_bol_active;
            if (!t_est.bln_accesoActivo)
            {
                t_est.str_mensaje = "El acceso del usuario no está activo";
                return t_est;
            }
            t_est.bln_cambiarClave = f_bol_cambiarClave(t_obj_usuario.a_dat_fechaCambioClave_fh, p_str_empresa);
            ILicencia t_obj_licencia = FabricaLicencia.f_obj_obtenerLicencia();
            string t_str_errorWS = "";
            t_est.bln_licenciaActiva = t_obj_licencia.f_bol_esvalidaLicencia(t_obj_usuario.a_int_id, ref t_str_errorWS);
            if (!t_est.bln_licenciaActiva)
            {
                t_est.str_mensaje = "La licencia no está activa" + (string.IsNullOrEmpty(t_str_errorWS) ? "" : ": " + t_str_errorWS);
                return t_est;
            }
            t_est.bln_maxUsuarios = !t_obj_licencia.f_bol_usuarioEstaActivoPorLicencia(t_obj_usuario.a_int_id, enu_usuarioLicencia.cantidad, p_str_empresa);
            if (t_est.bln_maxUsuarios)
            {
                t_est.str_mensaje = "Se alcanzó el máximo de usuarios de la licencia";
                return t_est;
            }

            seg_sesionUsuario t_obj_sesion = new seg_sesionUsuario(t_obj_usuario.a_int_id);
            t_obj_sesion.a_int_id_usuario = t_obj_usuario.a_int_id;
            t_obj_sesion.a_str_sesion = p_str_sesion;
            t_obj_sesion.a_dat_fechaInicio_fh = DateTime.Now;
            t_obj_sesion.a_bol_active = true;
            string t_str_error = t_obj_sesion.f_strInsertar(t_obj_usuario.f_str_getUid(), p_str_empresa);
            if (t_str_error == "" && !string.IsNullOrEmpty(p_str_idDispositivo))
            {
                t_obj_usuario.a_str_idDispositivo = p_str_idDispositivo;
                t_str_error = t_obj_usuario.f_strActualizar();
            }
            if (t_str_error != "")
            {
                t_est.str_mensaje = t_str_error;
                return t_est;
            }
            t_est.int_id_sesion = t_obj_sesion.a_int_id;
            t_est.bln_sesionActiva = true;
            t_est.bln_autenticado = true;
            return t_est;
        }

        /// <summary>
        /// When the company of the configuration is that of the session, the value of column
        /// p_str_campo of the user's newest open session there; else, or with none open, "".
        /// </summary>
        public string f_str_usuarioYaEstaLogeado(int p_int_usuario, string p_str_eidConfig, string p_str_eidSesion, string p_str_campo)
        {
            if (p_str_eidConfig != p_str_eidSesion) return "";
            DataTable t_dtt = seg_sesionUsuario.f_dttseg_sesionUsuarios("active = 1 and id_usuario = " + p_int_usuario, "id desc", p_str_campo, p_str_eidSesion);
            return t_dtt.Rows.Count > 0 ? t_dtt.Rows[0][0].ToString() : "";
        }

        /// <summary>Closes session p_int_idSesion when it is an open one of user p_int_usuario.</summary>
        public void s_cerrarsesionBD(int p_int_idSesion, int p_int_usuario, string p_str_licencia)
        {
            seg_sesionUsuario t_obj_sesion = new seg_sesionUsuario(p_int_idSesion, p_int_usuario);
            if (t_obj_sesion.a_bol_active && t_obj_sesion.a_int_id_usuario == p_int_usuario)
                fp_int_cerrarSesion(t_obj_sesion);
        }

        /// <summary>
        /// Closes the open sessions of every company that began more than p_int_minutossesion minutes
        /// ago; adds to p_int_usuarios the users they belonged to and to p_int_minutos their minutes.
        /// </summary>
        public void s_cerrasesiones(string p_int_minutossesion, ref int p_int_usuarios, ref int p_int_minutos)
        {
            HashSet<int> t_hst_usuarios = new HashSet<int>();
            foreach (DataRow t_drw in seg_sesionUsuario.f_dtt_sesionesAbiertasAntesDe(DateTime.Now.AddMinutes(-int.Parse(p_int_minutossesion))).Rows)
            {
                seg_sesionUsuario t_obj_sesion = new seg_sesionUsuario(Convert.ToInt32(t_drw["id"]), m_int_idUsuario);
                p_int_minutos += fp_int_cerrarSesion(t_obj_sesion);
                t_hst_usuarios.Add(t_obj_sesion.a_int_id_usuario);
            }
            p_int_usuarios += t_hst_usuarios.Count;
        }

        /// <summary>
        /// Closes every session of the company still open in the database: the web sessions they
        /// stood for are gone (the application started again), so they are orphans.
        /// </summary>
        public void s_cerrarSesionesHuerfanas(string p_str_eid, int p_int_usuarioModifico)
        {
            foreach (DataRow t_drw in seg_sesionUsuario.f_dttseg_sesionUsuarios("active = 1", "id", "id", p_str_eid).Rows)
                fp_int_cerrarSesion(new seg_sesionUsuario(Convert.ToInt32(t_drw["id"]), p_int_usuarioModifico));
        }

        /// <summary>Closes a session now; returns its minutes (a minute begun counts).</summary>
        private static int fp_int_cerrarSesion(seg_sesionUsuario p_obj_sesion)
        {
            p_obj_sesion.a_bol_active = false;
            p_obj_sesion.a_dat_fechaFin_fh = DateTime.Now;
            p_obj_sesion.f_strActualizar();
            return (int)Math.Ceiling((p_obj_sesion.a_dat_fechaFin_fh - p_obj_sesion.a_dat_fechaInicio_fh).TotalMinutes);
        }
        #endregion

        #region Roles y terceros
        /// <summary>True when the user has profile super administrator (enu_perfil).</summary>
        public bool f_bol_esSuperadministrador(int p_int_idUsuario)
        {
            return new seg_usuario(p_int_idUsuario, p_int_idUsuario).a_int_id_perfil == Aplicacion.f_int_idPerfilSuperAdministrador();
        }

        /// <summary>The users of the company that the licence's super-administrator key holds.</summary>
        public int f_int_numerodeSuperAdministradores(string p_str_eid)
        {
            ILicencia t_obj_licencia = FabricaLicencia.f_obj_obtenerLicencia();
            return seg_usuario.f_dttseg_usuarios("", "", "id", p_str_eid).Rows.Cast<DataRow>().Count(r => t_obj_licencia.f_bol_usuarioEsSuperAdministrador(Convert.ToInt32(r["id"]), p_str_eid));
        }

        public bool f_bol_esTecnico(int p_int_idUsuario) { return fp_obj_perfil(p_int_idUsuario).a_bol_esTecnico; }
        public bool f_bol_esCoordinador(int p_int_idUsuario) { return fp_obj_perfil(p_int_idUsuario).a_bol_esCoordinador; }
        public bool f_bol_esComercial(int p_int_idUsuario) { return fp_obj_perfil(p_int_idUsuario).a_bol_esComercial; }

        private static seg_perfil fp_obj_perfil(int p_int_idUsuario)
        {
            return new seg_perfil(new seg_usuario(p_int_idUsuario, p_int_idUsuario).a_int_id_perfil, p_int_idUsuario);
        }

        public int f_int_terceroClienteAutenticado(int p_int_idUsuario, string p_str_eid) { return fp_int_tercero(p_int_idUsuario, "[id_tercero.cliente]", p_str_eid); }
        public int f_int_terceroProveedorAutenticado(int p_int_idUsuario, string p_str_eid) { return fp_int_tercero(p_int_idUsuario, "[id_tercero.proveedor]", p_str_eid); }

        /// <summary>The third party in column p_str_columna of the user of the company, 0 when none.</summary>
        private static int fp_int_tercero(int p_int_idUsuario, string p_str_columna, string p_str_eid)
        {
            DataTable t_dtt = seg_usuario.f_dttseg_usuarios("id = " + p_int_idUsuario, "", "isnull(" + p_str_columna + ", 0) as id_tercero", p_str_eid);
            return t_dtt.Rows.Count > 0 ? Convert.ToInt32(t_dtt.Rows[0]["id_tercero"]) : 0;
        }
        #endregion

        #region Administración de usuarios
        /// <summary>The users of the company: filter and field list as SQL texts of the caller.</summary>
        public DataTable f_str_obtener_usuarios(string filtro, string campos)
        {
            return seg_usuario.f_dttseg_usuarios(filtro, "", campos, m_str_eid);
        }

        /// <summary>Adds a user of the company from JSON (its columns); returns "ok|id" or "fallo|error".</summary>
        public string f_str_agregarUsuario(JObject p_job_usuario, out seg_usuario p_obj_usuario)
        {
            p_obj_usuario = new seg_usuario(m_int_idUsuario);
            string t_str_error = fp_str_validarUsuario(p_job_usuario, p_obj_usuario);
            if (t_str_error == "") t_str_error = p_obj_usuario.f_strInsertar(m_str_uid, m_str_eid);
            return fp_str_respuesta(p_obj_usuario, 0, t_str_error);
        }

        /// <summary>Updates user "id" from the columns the JSON holds; returns "ok|id" or "fallo|error".</summary>
        public string f_str_actualizarUsuario(JObject p_job_usuario, out seg_usuario p_obj_usuario)
        {
            p_obj_usuario = new seg_usuario((int?)p_job_usuario["id"] ?? 0, m_int_idUsuario);
            int t_int_perfilAnterior = p_obj_usuario.a_int_id_perfil;
            string t_str_error = p_obj_usuario.a_int_id == 0 ? "El usuario no existe" : fp_str_validarUsuario(p_job_usuario, p_obj_usuario);
            if (t_str_error == "") t_str_error = p_obj_usuario.f_strActualizar();
            return fp_str_respuesta(p_obj_usuario, t_int_perfilAnterior, t_str_error);
        }

        /// <summary>
        /// "fallo|error" when the user was not saved; else the licence's super-administrator key is
        /// kept in step with the user's profile, and "ok|id" (or the key's failure).
        /// </summary>
        private string fp_str_respuesta(seg_usuario p_obj_usuario, int p_int_perfilAnterior, string p_str_error)
        {
            if (p_str_error != "") return respuesta.fallo + "|" + p_str_error;
            string t_str_clave = FabricaLicencia.f_obj_obtenerLicencia().f_str_actualizarKeySuperAdministrador(p_obj_usuario.a_int_id, p_obj_usuario.a_int_id_perfil, p_int_perfilAnterior, false, m_int_idUsuario);
            return t_str_clave.StartsWith(respuesta.ok + "|") ? respuesta.ok + "|" + p_obj_usuario.a_int_id : t_str_clave;
        }

        /// <summary>
        /// Fills the user from the JSON and checks its required columns and that no other user of the
        /// company has its login. A password given is stored as its hash; none keeps the one before.
        /// </summary>
        private string fp_str_validarUsuario(JObject p_job_usuario, seg_usuario p_obj_usuario)
        {
            string t_str_claveAnterior = p_obj_usuario.a_str_clave;
            object t_obj_usuario = p_obj_usuario;
            string t_str_error = new Miscelanea().f_str_validarJSONObjeto(p_job_usuario, "seg_usuario", ref t_obj_usuario);
            if (t_str_error != "") return t_str_error;
            if (seg_usuario.f_dtt_usuariosXLogin(p_obj_usuario.a_str_usuario).Rows.Cast<DataRow>().Any(r => r["eid"].ToString() == m_str_eid && Convert.ToInt32(r["id"]) != p_obj_usuario.a_int_id))
                return "El usuario " + p_obj_usuario.a_str_usuario + " ya existe";
            string t_str_clave = (string)p_job_usuario["clave"];
            p_obj_usuario.a_str_clave = string.IsNullOrEmpty(t_str_clave) ? t_str_claveAnterior : FabricaCriptografia.f_obj_obtenerCriptografia().f_str_crearHASH(t_str_clave);
            return "";
        }

        /// <summary>The current user: id, usuario, nombre, email and the client behind its login (id_tercero).</summary>
        public JObject f_job_ObtenerDatosSolicitanteAutenticado()
        {
            seg_usuario t_obj_usuario = new seg_usuario(m_int_idUsuario, m_int_idUsuario);
            return new JObject
            {
                ["id"] = t_obj_usuario.a_int_id,
                ["usuario"] = t_obj_usuario.a_str_usuario,
                ["nombre"] = t_obj_usuario.a_str_nombre,
                ["email"] = t_obj_usuario.a_str_email,
                ["id_tercero"] = f_int_terceroClienteAutenticado(m_int_idUsuario, m_str_eid)
            };
        }

        /// <summary>Mails the login p_str_usuario to p_str_correo; returns "ok|correo" or "fallo|error".</summary>
        public string f_str_enviarCorreoUsuario(string p_str_usuario, string p_str_correo)
        {
            if (!Correo.f_bln_esMailValido(p_str_correo ?? "")) return respuesta.fallo + "|El correo " + p_str_correo + " no es válido";
            MailMessage t_msg_mensaje = new MailMessage();
            t_msg_mensaje.To.Add(p_str_correo);
            t_msg_mensaje.Subject = "Usuario de acceso";
            string t_str_error = Correo.f_str_enviarEMail(t_msg_mensaje, "Su usuario de acceso es: [0]", new[] { p_str_usuario }, m_str_eid);
            return t_str_error == "" ? respuesta.ok + "|" + p_str_correo : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>
        /// A condition on branch column p_str_columna: the branches of the company; for a client user,
        /// only those of its client.
        /// </summary>
        public string f_str_filtroSucursal(string p_str_columna, bool e_cliente, int int_usuarioActual, string empresaActual, int int_clienteAutenticado)
        {
            return p_str_columna + " in (select id from ter_sucursal where eid = '" + (empresaActual ?? "").Replace("'", "''") + "'"
                + (e_cliente ? " and id_tercero = " + int_clienteAutenticado : "") + ")";
        }
        #endregion

        #region Clave
        /// <summary>True when the days of caducidadClave (module seguridad) have passed since the last change.</summary>
        public bool f_bol_cambiarClave(DateTime p_dat_fechaUltimoCambio, string p_str_eidActual)
        {
            int t_int_dias;
            int.TryParse(Aplicacion.f_str_parametroGeneral(enu_config.caducidadClave.ToString(), "seguridad", p_str_eidActual), out t_int_dias);
            return t_int_dias > 0 && p_dat_fechaUltimoCambio.AddDays(t_int_dias) <= DateTime.Now;
        }

        public string f_str_cambiarClave(int p_int_usuario, string p_str_claveAntigua, string p_str_claveNueva, string p_str_claveNueva2)
        {
            return f_str_cambiarClave(p_int_usuario, p_str_claveAntigua, p_str_claveNueva, p_str_claveNueva2, false);
        }

        /// <summary>
        /// Stores the hash of the new password when the old one matches and both new ones are the
        /// same and not empty; returns "ok|id" or "fallo|error". With p_bol_datosEncriptados each
        /// password comes RSA-encrypted as the login does (ICriptografia.f_str_desencriptarLogin).
        /// </summary>
        public string f_str_cambiarClave(int p_int_usuario, string p_str_claveAntigua, string p_str_claveNueva, string p_str_claveNueva2, bool p_bol_datosEncriptados)
        {
            ICriptografia t_obj_cripto = FabricaCriptografia.f_obj_obtenerCriptografia();
            string t_str_error = p_bol_datosEncriptados ? fp_str_desencriptar(t_obj_cripto, ref p_str_claveAntigua) + fp_str_desencriptar(t_obj_cripto, ref p_str_claveNueva) + fp_str_desencriptar(t_obj_cripto, ref p_str_claveNueva2) : "";
            seg_usuario t_obj_usuario = new seg_usuario(p_int_usuario, p_int_usuario);
            if (t_str_error == "")
                t_str_error = t_obj_usuario.a_int_id == 0 ? "El usuario no existe"
                    : string.IsNullOrEmpty(t_obj_usuario.a_str_clave) || !t_obj_cripto.f_bol_esIgualTextoHASH(p_str_claveAntigua ?? "", t_obj_usuario.a_str_clave) ? "La clave actual no es correcta"
                    : p_str_claveNueva != p_str_claveNueva2 ? "La clave nueva y su confirmación no coinciden"
                    : string.IsNullOrEmpty(p_str_claveNueva) ? "La clave nueva es requerida" : "";
            if (t_str_error == "")
            {
                t_obj_usuario.a_str_clave = t_obj_cripto.f_str_crearHASH(p_str_claveNueva);
                t_obj_usuario.a_dat_fechaCambioClave_fh = DateTime.Now;
                t_str_error = t_obj_usuario.f_strActualizar();
            }
            return t_str_error == "" ? respuesta.ok + "|" + p_int_usuario : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>Replaces an RSA-encrypted login text by the password it holds; returns "" or the error.</summary>
        private static string fp_str_desencriptar(ICriptografia p_obj_cripto, ref string p_str_clave)
        {
            string t_str_usuario = "", t_str_clave = "";
            string t_str_error = p_obj_cripto.f_str_desencriptarLogin(ref t_str_usuario, ref t_str_clave, p_str_clave);
            p_str_clave = t_str_clave;
            return t_str_error;
        }
        #endregion

        #region Permisos y menús
        /// <summary>The menus of the MVC application the current user's profile may see.</summary>
        public DataTable f_dtt_obtenerMenusMVC()
        {
            int t_int_perfil = new seg_usuario(m_int_idUsuario, m_int_idUsuario).a_int_id_perfil;
            return seg_menu.f_dtt_menusXPerfil(enu_aplicacion.MVC.ToString(), t_int_perfil, t_int_perfil == Aplicacion.f_int_idPerfilSuperAdministrador());
        }

        /// <summary>
        /// The codes of the permissions of the application that the current user's profile holds;
        /// the super administrator holds them all.
        /// </summary>
        public JArray f_jar_obtenerPermisosXAplicacion(enu_aplicacion p_enu_app)
        {
            int t_int_perfil = new seg_usuario(m_int_idUsuario, m_int_idUsuario).a_int_id_perfil;
            return new JArray(seg_permiso.f_dtt_permisosXPerfil(p_enu_app.ToString(), t_int_perfil, t_int_perfil == Aplicacion.f_int_idPerfilSuperAdministrador())
                .Rows.Cast<DataRow>().Select(r => r["permiso_codigo"].ToString()));
        }

        public bool f_bool_tienePermisoXCodigoAplicacion(string p_str_codigo, enu_aplicacion p_enu_app)
        {
            return f_jar_obtenerPermisosXAplicacion(p_enu_app).Any(t => (string)t == p_str_codigo);
        }
        #endregion

        /// <summary>The size in MB of the file, or of the files under the folder, at Path.</summary>
        public Task<string> f_str_tamanioDB(string Path)
        {
            return Task.Run(() =>
            {
                long t_lng_bytes = Directory.Exists(Path) ? new DirectoryInfo(Path).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length)
                    : File.Exists(Path) ? new FileInfo(Path).Length : 0;
                return (t_lng_bytes / 1048576.0).ToString("0.00", CultureInfo.InvariantCulture) + " MB";
            });
        }
    }
}
