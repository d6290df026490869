using capadatos.samm_datos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using renrevan.ws_samm1;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace renrevan
{
    /// <summary>
    /// The licence of the installation. Its values live in gen_config under module "licencia", one row
    /// per enu_claveConfiguracion key (the member's number is the stored key), with no company; each row
    /// carries in uid the serial in force when it was added. Validity and activation are the licence
    /// server's to decide: nothing stored here makes a licence valid.
    /// </summary>
    public class Licencia : ILicencia
    {
        private const string c_str_modulo = "licencia";

        private DataTable fp_dtt_valor(enu_claveConfiguracion p_enu_clave)
        {
            return tablaBase.f_dtt_consultar("gen_config", "modulo = @p0 and config = @p1", "id", "id, valor", "", c_str_modulo, ((int)p_enu_clave).ToString());
        }

        private string fp_str_serial()
        {
            return f_str_obtenerValorConfiguracion(enu_claveConfiguracion.licencia);
        }

        /// <summary>Asks the licence server whether the licence is valid; a failed call is a no, its message in p_str_error.</summary>
        private bool fp_bol_evaluarLicencia(string p_str_licencia, ref string p_str_error)
        {
            try
            {
                return new LicenciaServidor().f_bol_evaluarLicencia(p_str_licencia);
            }
            catch (Exception ex)
            {
                p_str_error = ex.Message;
                return false;
            }
        }

        /// <summary>The entries "idUsuario|eid" of the super-administrator key (encrypted with the serial); none when it can't be read.</summary>
        private List<string> fp_lst_superAdministradores()
        {
            string t_str_clave = f_str_obtenerValorConfiguracion(enu_claveConfiguracion.superadministradores);
            try
            {
                return t_str_clave == "" ? new List<string>() : FabricaCriptografia.f_obj_obtenerCriptografia().f_str_decriptar(t_str_clave, fp_str_serial()).Split(',').ToList();
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        /// <summary>Adds or updates the value of the key. Returns "ok|id" or "fallo|error".</summary>
        public string f_str_guardarValorConfiguracion(enu_claveConfiguracion p_enu_clave, string p_str_valor, int p_int_usuarioAutenticado)
        {
            DataTable t_dtt = fp_dtt_valor(p_enu_clave);
            gen_config t_obj = t_dtt.Rows.Count > 0 ? new gen_config(Convert.ToInt32(t_dtt.Rows[0]["id"]), p_int_usuarioAutenticado)
                : new gen_config(p_int_usuarioAutenticado) { a_str_modulo = c_str_modulo, a_str_config = ((int)p_enu_clave).ToString() };
            t_obj.a_str_valor = p_str_valor;
            string t_str_error = t_obj.a_int_id > 0 ? t_obj.f_strActualizar() : t_obj.f_strInsertar(fp_str_serial(), "");
            return t_str_error == "" ? respuesta.ok + "|" + t_obj.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>The value of the key, "" when it has none.</summary>
        public string f_str_obtenerValorConfiguracion(enu_claveConfiguracion p_enu_clave)
        {
            DataTable t_dtt = fp_dtt_valor(p_enu_clave);
            return t_dtt.Rows.Count > 0 ? t_dtt.Rows[0]["valor"].ToString() : "";
        }

        /// <summary>
        /// JSON of the licence data: {"licencia": serial, "nit": nit}; with p_bol_bas (basic) only the serial.
        /// </summary>
        public string f_str_obtenerLicencia(bool p_bol_bas)
        {
            JObject t_job = new JObject { ["licencia"] = fp_str_serial() };
            if (!p_bol_bas) t_job["nit"] = f_str_obtenerValorConfiguracion(enu_claveConfiguracion.nit);
            return t_job.ToString(Formatting.None);
        }

        /// <summary>The active companies (eid, empresa) of the database for the application: those of no application in particular or of that one.</summary>
        public DataTable f_dtt_obtenerEmpresas(string p_str_app)
        {
            return tablaBase.f_dtt_consultar("gen_empresa", "active = 1 and (aplicacion is null or aplicacion = '' or aplicacion = @p0)", "eid", "eid, empresa", "", p_str_app);
        }

        /// <summary>Whether the licence server holds the configured licence as valid; when it can't be reached, no and its message.</summary>
        public bool f_bol_esvalidaLicencia(int p_int_usuarioAutenticado, ref string p_str_errorConexionWS)
        {
            return fp_bol_evaluarLicencia(fp_str_serial(), ref p_str_errorConexionWS);
        }

        /// <summary>Whether the super-administrator key holds the user of the company.</summary>
        public bool f_bol_usuarioEsSuperAdministrador(int p_int_idUsuario, string p_str_eid)
        {
            return fp_lst_superAdministradores().Contains(p_int_idUsuario + "|" + p_str_eid);
        }

        /// <summary>
        /// Whether the user is active in the company (seg_usuario.active); for cantidad also within the
        /// licence's maximoUsuarios, counting the active users of the database in order of id.
        /// </summary>
        public bool f_bol_usuarioEstaActivoPorLicencia(int p_int_usuario, enu_usuarioLicencia p_enu_estado, string p_str_eid)
        {
            if (tablaBase.f_dtt_consultar("seg_usuario", "id = @p0 and eid = @p1 and active = 1", "", "id", "", p_int_usuario, p_str_eid).Rows.Count == 0) return false;
            if (p_enu_estado == enu_usuarioLicencia.estado) return true;
            int t_int_maximo;
            int.TryParse(f_str_obtenerValorConfiguracion(enu_claveConfiguracion.maximoUsuarios), out t_int_maximo);
            return Convert.ToInt32(tablaBase.f_dtt_consultar("seg_usuario", "active = 1 and id <= @p0", "", "count(*) as cantidad", "", p_int_usuario).Rows[0]["cantidad"]) <= t_int_maximo;
        }

        /// <summary>
        /// Puts the user (with its company) in the super-administrator key when its profile becomes the
        /// super administrator's, takes it out when it leaves that profile or is deleted, and saves the key
        /// encrypted with the serial. Returns "ok|key" or "fallo|error".
        /// </summary>
        public string f_str_actualizarKeySuperAdministrador(int p_int_usuario, int p_int_perfil, int p_int_perfilAnterior, bool p_bol_eliminando, int p_int_usuariomod)
        {
            int t_int_perfilSuperAdministrador = Aplicacion.f_int_idPerfilSuperAdministrador();
            if (p_int_perfil != t_int_perfilSuperAdministrador && p_int_perfilAnterior != t_int_perfilSuperAdministrador)
                return respuesta.ok + "|" + f_str_obtenerValorConfiguracion(enu_claveConfiguracion.superadministradores);
            try
            {
                DataTable t_dtt_usuario = tablaBase.f_dtt_consultar("seg_usuario", "id = @p0", "", "eid", "", p_int_usuario);
                if (t_dtt_usuario.Rows.Count == 0) return respuesta.fallo + "|No existe el usuario " + p_int_usuario;
                string t_str_usuario = p_int_usuario + "|" + t_dtt_usuario.Rows[0]["eid"];
                List<string> t_lst_usuarios = fp_lst_superAdministradores();
                t_lst_usuarios.Remove(t_str_usuario);
                if (!p_bol_eliminando && p_int_perfil == t_int_perfilSuperAdministrador) t_lst_usuarios.Add(t_str_usuario);
                string t_str_clave = FabricaCriptografia.f_obj_obtenerCriptografia().f_str_encriptar(string.Join(",", t_lst_usuarios), fp_str_serial());
                string t_str_respuesta = f_str_guardarValorConfiguracion(enu_claveConfiguracion.superadministradores, t_str_clave, p_int_usuariomod);
                return t_str_respuesta.StartsWith(respuesta.ok + "|") ? respuesta.ok + "|" + t_str_clave : t_str_respuesta;
            }
            catch (Exception ex)
            {
                return respuesta.fallo + "|" + ex.Message;
            }
        }

        /// <summary>
        /// Has the licence server register this installation under serial in place of serialAnterior,
        /// then keeps serial as the licence. Returns "ok|serial" or "fallo|reason".
        /// </summary>
        public string f_str_activarLicencia(string serialAnterior, string serial, string swl)
        {
            try
            {
                if (!new LicenciaServidor().f_bol_registrarInstalacion(serialAnterior, serial, swl))
                    return respuesta.fallo + "|El servidor de licencias no activó la licencia " + serial;
            }
            catch (Exception ex)
            {
                return respuesta.fallo + "|" + ex.Message;
            }
            string t_str_respuesta = f_str_guardarValorConfiguracion(enu_claveConfiguracion.licencia, serial, 0);
            return t_str_respuesta.StartsWith(respuesta.ok + "|") ? respuesta.ok + "|" + serial : t_str_respuesta;
        }

        /// <summary>Whether the licence server holds the configured licence as valid.</summary>
        public bool f_bln_licenciaApp()
        {
            string t_str_error = "";
            return fp_bol_evaluarLicencia(fp_str_serial(), ref t_str_error);
        }

        /// <summary>The values (config, valor) saved under the licence, none when it isn't this installation's.</summary>
        public DataTable f_dtt_obtenerParametrosLicenciaXLicencia(string p_str_licencia)
        {
            return tablaBase.f_dtt_consultar("gen_config", "modulo = @p0 and uid = @p1", "id", "config, valor", "", c_str_modulo, p_str_licencia);
        }

        /// <summary>Whether the licence server holds the licence as valid.</summary>
        public bool f_bol_esLicenciaActiva(string p_str_licencia)
        {
            string t_str_error = "";
            return fp_bol_evaluarLicencia(p_str_licencia, ref t_str_error);
        }

        /// <summary>The swl the licence server keeps for the licence; "" when it can't be had.</summary>
        public Task<string> f_str_obtenerSwlSerial(string t_str_licencia)
        {
            return Task.Run(() =>
            {
                try
                {
                    return new LicenciaServidor().f_str_obtenerSerial(t_str_licencia);
                }
                catch (Exception)
                {
                    return "";
                }
            });
        }

        /// <summary>
        /// Stamps the configured serial on the licence values that carry no licence. Returns "ok|rows
        /// stamped" or "fallo|reason".
        /// </summary>
        public string f_bol_actualizarvalorlicencia()
        {
            string t_str_serial = fp_str_serial();
            if (t_str_serial == "") return respuesta.fallo + "|No hay licencia configurada";
            return respuesta.ok + "|" + gen_config.f_int_asignarUid(c_str_modulo, t_str_serial);
        }
    }
}
