using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using capadatos.samm_datos;

namespace renrevan
{
    internal class CertificadoConfiguracion : ICertificadoConfiguracion
    {
        #region Atributos
        private string m_str_eid { get; set; }
        private string m_str_uid { get; set; }
        private int m_int_idUsuario { get; set; }
        protected ConsultaBD m_consultaBD { get; }
        private Miscelanea m_miscelanea { get; }
        #endregion

        #region Constructores

        public CertificadoConfiguracion(int p_int_idUsuario, string p_str_eid)
        {
            this.m_str_eid = p_str_eid;
            this.m_int_idUsuario = p_int_idUsuario;
            this.m_consultaBD = new ConsultaBD();
            this.m_miscelanea = new Miscelanea();
        }

        /// <summary>
        /// Only this constructor sets uid, and inserts pass uid through. An instance built with the
        /// two-argument constructor inserts with a null uid.
        /// </summary>
        public CertificadoConfiguracion(int p_int_idUsuario, string p_str_eid, string p_str_uid)
        {
            this.m_str_eid = p_str_eid;
            this.m_str_uid = p_str_uid;
            this.m_int_idUsuario = p_int_idUsuario;
            this.m_consultaBD = new ConsultaBD();
            this.m_miscelanea = new Miscelanea();
        }
        #endregion

        #region CerfificadoConfiguracion
        /// <summary>
        /// Consulta la informacion de la entidad certificadoConfiguracion en la base de datos.
        /// </summary>
        /// <param name="id">Id de la entidad</param>
        /// <returns>Entidad certificadoConfiguracion</returns>
        public equ_certificadoConfiguracion f_obj_consultarCertificadoConfiguracion(int id)
        {
            equ_certificadoConfiguracion l_obj_certificadoConfiguracion = new equ_certificadoConfiguracion(id, this.m_int_idUsuario);

            // An entity whose id is still 0 after loading is treated as not found, so callers get
            // null instead of an empty object.
            return l_obj_certificadoConfiguracion.a_int_id == 0 ? null : l_obj_certificadoConfiguracion;
        }

        /// <summary>
        /// Consulta la información de la tabla equ_certificadoConfiguracion en la base de datos.
        /// </summary>
        /// <returns>Lista de certificadoConfiguracion</returns>
        public List<equ_certificadoConfiguracion> f_obj_consultarCertificadoConfiguraciones()
        {
            // Nullable id_certificado and idObjeto columns become 0 in the objects, while the JSON
            // listing keeps them null.
            return this.f_dtt_consultarCertificadoConfiguraciones().AsEnumerable().Select(x => new equ_certificadoConfiguracion(this.m_int_idUsuario)
            {
                a_int_id = x.Field<int>(Miscelanea.f_str_eliminarPrefijo("a_int_id")),
                a_str_certificadoConfiguracion = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_certificadoConfiguracion")),
                a_str_certificadoConfiguracion_codigo = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_certificadoConfiguracion_codigo")),

                a_int_id_certificado = x.Field<int?>(Miscelanea.f_str_eliminarPrefijo("a_int_id_certificado")) ?? 0,
                a_str_tabla = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_tabla")),
                a_int_idObjeto = x.Field<int?>(Miscelanea.f_str_eliminarPrefijo("a_int_idObjeto")) ?? 0,
            }).ToList();
        }

        /// <summary>
        /// Consulta la información de la tabla equ_certificadoConfiguracion en la base de datos.
        /// </summary>
        /// <returns>Lista de certificadoConfiguracion</returns>
        public JArray f_jar_consultarCertificadoConfiguraciones()
        {
            return JArray.FromObject(this.f_dtt_consultarCertificadoConfiguraciones().AsEnumerable().Select(x => new JObject()
            {
                ["id"] = x.Field<int>(Miscelanea.f_str_eliminarPrefijo("a_int_id")),
                ["certificadoConfiguracion"] = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_certificadoConfiguracion")),
                ["certificadoConfiguracion_codigo"] = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_certificadoConfiguracion_codigo")),

                ["id_certificado"] = x.Field<int?>(Miscelanea.f_str_eliminarPrefijo("a_int_id_certificado")),
                ["tabla"] = x.Field<string>(Miscelanea.f_str_eliminarPrefijo("a_str_tabla")),
                ["idObjeto"] = x.Field<int?>(Miscelanea.f_str_eliminarPrefijo("a_int_idObjeto")),
            }));
        }

        /// <summary>
        /// Consulta la información de la tabla equ_certificadoConfiguracion en la base de datos.
        /// </summary>
        /// <returns>Tabla de certificadoConfiguracion</returns>
        public DataTable f_dtt_consultarCertificadoConfiguraciones(string p_str_filtro = "", string p_str_campos = "", string p_str_orden = "")
        {
            // Every query is scoped to the eid given at construction, and the optional filter,
            // fields and order are handed straight to the query layer.
            return this.m_consultaBD.f_dtt_datosXtabla(nombre_tabla: "equ_certificadoConfiguracion", p_str_filtro: p_str_filtro, p_str_campos: p_str_campos, eid: this.m_str_eid, p_str_orden: p_str_orden);
        }

        /// <summary>
        /// Actualiza la información de entidad equ_certificadoConfiguracion en la base de datos
        /// </summary>
        /// <param name="p_job_certificadoConfiguracion">Objeto Json con la información de la entidad</param>
        /// <param name="p_obj_certificadoConfiguracion">Objeto con la información de la entidad</param>
        /// <returns>El mensaje con el éxito o el error de la operación</returns>
        public string f_str_actualizarCertificadoConfiguracion(JObject p_job_certificadoConfiguracion, out equ_certificadoConfiguracion p_obj_certificadoConfiguracion)
        {
            // A missing id key, a null value and a blank string are all rejected here, before any
            // database lookup.
            if (string.IsNullOrWhiteSpace(p_job_certificadoConfiguracion["id"]?.ToString()))
            {
                // The out parameter must be assigned on every path, so an empty entity is returned
                // alongside the schema error.
                p_obj_certificadoConfiguracion = new equ_certificadoConfiguracion(this.m_int_idUsuario);

                return "schema|Es necesario el campo id";
            }

            // A result of 0 is taken as "no row with this id"; only a non-zero result is passed on
            // as the id to load.
            int index = this.m_consultaBD.f_int_buscarValor(campo: "id", valor: p_job_certificadoConfiguracion["id"].ToString(), "equ_certificadoConfiguracion");
            if (index == 0)
            {
                p_obj_certificadoConfiguracion = new equ_certificadoConfiguracion(this.m_int_idUsuario);

                return string.Format("error|No existe ninguna configuracion de certificado con el id: {0}", p_job_certificadoConfiguracion["id"]);
            }

            // The stored row is loaded first so the JSON is applied over the current values,
            // letting the caller send only the fields that change.
            object l_obj_certificadoConfiguracion = new equ_certificadoConfiguracion(index, this.m_int_idUsuario);
            string l_str_Error = this.m_miscelanea.f_str_validarJSONObjeto(p_job_certificadoConfiguracion, "equ_certificadoConfiguracion", ref l_obj_certificadoConfiguracion);
            // The cast is done before checking the error so the out parameter is always assigned,
            // even when validation fails.
            p_obj_certificadoConfiguracion = (equ_certificadoConfiguracion)l_obj_certificadoConfiguracion;

            // The database update runs only when validation returned no message; otherwise the
            // validation message is returned as is.
            if (string.IsNullOrEmpty(l_str_Error)) l_str_Error = f_str_actualizarCertificadoConfiguracion(p_obj_certificadoConfiguracion);

            return l_str_Error;
        }

        /// <summary>
        /// Guarda la información de entidad certificadoConfiguracion en la base de datos
        /// </summary>
        /// <param name="p_job_certificadoConfiguracion">Objeto Json con la información de la entidad</param>
        /// <param name="p_obj_certificadoConfiguracion">Objeto con la información de la entidad</param>
        /// <returns>El mensaje con el éxito o el error de la operación</returns>
        public string f_str_agregarCertificadoConfiguracion(JObject p_job_certificadoConfiguracion, out equ_certificadoConfiguracion p_obj_certificadoConfiguracion)
        {
            object l_obj_certificadoConfiguracion = new equ_certificadoConfiguracion(this.m_int_idUsuario);
            // Validation fills the entity from the JSON through the ref object; the insert below
            // runs only if it returns no message.
            string l_str_Error = this.m_miscelanea.f_str_validarJSONObjeto(p_job_certificadoConfiguracion, "equ_certificadoConfiguracion", ref l_obj_certificadoConfiguracion);

            p_obj_certificadoConfiguracion = (equ_certificadoConfiguracion)l_obj_certificadoConfiguracion;

            if (string.IsNullOrEmpty(l_str_Error)) l_str_Error = f_str_agregarCertificadoConfiguracion(p_obj_certificadoConfiguracion);

            return l_str_Error;
        }

        /// <summary>
        /// Guarda la información de entidad certificadoConfiguracion en la base de datos
        /// </summary>
        /// <param name="p_obj_certificadoConfiguracion">Objeto con la información de la entidad</param>
        /// <returns>El mensaje con el éxito o el error de la operación</returns>
        public string f_str_agregarCertificadoConfiguracion(equ_certificadoConfiguracion p_obj_certificadoConfiguracion)
        {
            // Single quotes are doubled because tabla is spliced into the filter text as a quoted
            // literal; a null tabla is compared as an empty string. idObjeto and id_certificado
            // are ints, so they need no quoting.
            string l_str_tabla = (p_obj_certificadoConfiguracion.a_str_tabla ?? string.Empty).Replace("'", "''");

            // An exact active duplicate (same tabla, idObjeto and id_certificado) returns an empty
            // string, the same value callers get for "no error", so a skipped insert cannot be
            // told apart from a successful one and nothing is written.
            if (this.m_consultaBD.f_dtt_datosXtabla(nombre_tabla: "equ_certificadoConfiguracion", p_str_filtro: $"active = 1 and tabla = '{l_str_tabla}' and idObjeto = {p_obj_certificadoConfiguracion.a_int_idObjeto} and id_certificado = {p_obj_certificadoConfiguracion.a_int_id_certificado}", p_str_campos: "id", eid: this.m_str_eid).Rows.Count > 0)
                return "";

            return p_obj_certificadoConfiguracion.f_strInsertar(uid: this.m_str_uid, eid: this.m_str_eid);
        }

        /// <summary>
        /// Actualiza la información de entidad certificadoConfiguracion en la base de datos
        /// </summary>
        /// <param name="p_obj_certificadoConfiguracion">Objeto con la información de la entidad</param>
        /// <returns>El mensaje con el éxito o el error de la operación</returns>
        public string f_str_actualizarCertificadoConfiguracion(equ_certificadoConfiguracion p_obj_certificadoConfiguracion)
        {
            return p_obj_certificadoConfiguracion.f_strActualizar();
        }

        /// <summary>
        /// Elimina la información de entidad certificadoConfiguracion en la base de datos
        /// </summary>
        /// <param name="id">Id de la entidad a eliminar</param>
        /// <returns>El mensaje con el éxito o el error de la operación</returns>
        public string f_str_eliminarCertificadoConfiguracion(int id)
        {
            // Deactivation goes through the same lookup as a single read, so an unknown id yields
            // an error message instead of an exception.
            equ_certificadoConfiguracion certificado = this.f_obj_consultarCertificadoConfiguracion(id);
            if (certificado == null)
                return string.Format("error|No existe la configuracion de certificado con id {0}", id);
            // The row is not deleted; it is marked inactive and saved through f_strActivar, which
            // also keeps it out of the duplicate check on insert, since that check only looks at
            // active rows.
            certificado.a_bol_active = false;
            return certificado.f_strActivar();
        }

        #endregion
    }
}
