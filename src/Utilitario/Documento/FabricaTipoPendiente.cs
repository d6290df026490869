/*
 * Creates, deactivates and queries pending types (doc_tipoPendiente), and returns the results to
 * callers as JSON responses. FabricaTipoPendiente builds TipoPendiente with the current user, eid
 * and uid, which later calls pass to the data layer. The eid scopes queries and inserts, and the
 * uid is passed only on insert.
 */
using Newtonsoft.Json.Linq;
using samm_logica;
using System;
using System.Data;

namespace renrevan.Utilitario.Documento
{
    public class FabricaTipoPendiente
    {
        public static ITipoPendiente f_obj_obtenerTipoPendiente(int id_usuarioActual, string eid, string uid)
        {
            return new TipoPendiente(id_usuarioActual, eid, uid);
        }
    }

    public class TipoPendiente : ITipoPendiente, InterpreteId
    {
        private String eid;
        private String uid;
        private int id_usuarioActual;

        public TipoPendiente(int id_usuarioActual, string eid, string uid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
            this.uid = uid;
        }

        public DataTable f_dtt_consularTipoPendiente(String p_str_filtro, String p_str_campos)
        {
            return capadatos.samm_datos.doc_tipoPendiente.f_dttdoc_tipoPendientes(p_str_filtro, "", p_str_campos, eid);
        }

        /// <summary>
        /// Resolves an identifier to its id through ConsultaBD.f_int_buscarValor over the
        /// [TipoPendiente] column of [doc_TipoPendiente].
        /// </summary>
        public int f_int_obtenerID(string identificador)
        {
            return new ConsultaBD().f_int_buscarValor("[TipoPendiente]", identificador, "[doc_TipoPendiente]");
        }

        public System.Collections.ArrayList f_lis_obtenerID(System.Collections.ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        public System.Collections.ArrayList f_lis_obtenerIdentificador(System.Collections.ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// f_str_validarJSONObjeto fills a doc_tipoPendiente from the JSON, and an empty return is
        /// treated as valid. Any other text is sent back as the error. A nonzero "id" turns the
        /// call into an update of that record, while "0" leads to an insert. The "id" key must be
        /// present, or the ToString call fails.
        /// </summary>
        public JObject f_obj_crearTipoPendiente(string p_str_json)
        {
            JObject t_job_Json = JObject.Parse(p_str_json);
            var t_str_json = "";
            object t_obj_validado = new capadatos.samm_datos.doc_tipoPendiente(id_usuarioActual);
            t_str_json = new Miscelanea().f_str_validarJSONObjeto(t_job_Json, "doc_tipoPendiente", ref t_obj_validado);
            var t_obj_entidad = (capadatos.samm_datos.doc_tipoPendiente)t_obj_validado;

            if (!t_job_Json["id"].ToString().Equals("0"))
            {
                t_obj_entidad.a_int_id = Convert.ToInt32(t_job_Json["id"].ToString());
            }

            var t_str_mensaje = "";
            if (t_str_json.Equals(string.Empty))
            {
                if (t_obj_entidad.a_int_id > 0)
                {
                    t_str_mensaje = t_obj_entidad.f_strActualizar(null);
                }
                else
                {
                    t_str_mensaje = t_obj_entidad.f_strInsertar(uid, eid, null);
                }
                return Miscelanea.f_job_generarRespuesta(t_obj_entidad.a_int_id, Aplicacion.f_str_textoRecurso("res_etiquetas", "procesoExitoso"), Aplicacion.f_str_textoRecurso("res_etiquetas", "procesoFallido"), t_str_mensaje);
            }
            else
            {
                // Validation failed: id 0 is returned, with the validation text as the response's
                // failure text.
                return Miscelanea.f_job_generarRespuesta(0, "", t_str_json, "");
            }
        }

        public JObject f_obj_eliminarTipoPendiente(Int32 p_int_id)
        {
            var t_str_mensaje = "";
            // Loads the record, sets a_bol_active to false and saves it through f_strActivar, so
            // the record is deactivated rather than removed.
            capadatos.samm_datos.doc_tipoPendiente t_obj_entidad = new capadatos.samm_datos.doc_tipoPendiente(p_int_id, this.id_usuarioActual) { a_bol_active = false};
            t_str_mensaje = t_obj_entidad.f_strActivar(null);

            return Miscelanea.f_job_generarRespuesta(p_int_id, Aplicacion.f_str_textoRecurso("res_etiquetas", "eliminacionExitoso"), Aplicacion.f_str_textoRecurso("res_etiquetas", "eliminacionFallido"), t_str_mensaje);
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }
    }
}
