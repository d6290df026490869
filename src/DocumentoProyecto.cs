using System;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Project documents: a document (doc_documento) of subtype proyecto and its project row
    /// (doc_documento.proyecto: name, description, estimated dates, budget), read together through
    /// view_doc_documento_proyecto. A project may hang from a parent document (id_documento), and
    /// takes stages from others by copying them. FabricaDocumentos hands it out. Results are
    /// "ok|id" or "fallo|mensaje".
    /// </summary>
    class DocumentoProyecto : DocumentoServicio, IDocumentoProyecto
    {
        public DocumentoProyecto(int idUsuarioActual, string eid, string uid) : base(idUsuarioActual, eid, uid)
        {
        }

        /// <summary>
        /// Creates the project as a document of subtype proyecto in the subtype's initial state
        /// (f_obj_obtenerEstadoInicial), version 1, which starts its history; see fp_str_guardar for
        /// the rest.
        /// </summary>
        public string f_str_creardocumentoproyecto(string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh, string prioridadDocumento, string tercero_cliente, string ducumento_codigo, string p_str_nombre, DateTime p_dat_fechaInicioEstimada, DateTime p_dat_fechaFinEstimado, string p_str_descripcion, double presupuesto)
        {
            doc_estadoTipoDocumento t_obj_estado = f_obj_obtenerEstadoInicial((int)enu_subtipoDocumento.proyecto);
            if (t_obj_estado == null) return respuesta.fallo + "|No hay estado inicial para los proyectos";
            doc_documento_proyecto t_obj_proyecto = new doc_documento_proyecto(idUsuarioActual) { a_int_id_subtipoDocumento = (int)enu_subtipoDocumento.proyecto, a_int_id_estadoTipoDocumento = t_obj_estado.a_int_id, a_int_version = 1 };
            return fp_str_guardar(t_obj_proyecto, documento_padre, prefijo, fecha_fh, fechaSugerida_fh, prioridadDocumento, tercero_cliente, ducumento_codigo, p_str_nombre, p_dat_fechaInicioEstimada, p_dat_fechaFinEstimado, p_str_descripcion, presupuesto);
        }

        /// <summary>Makes document prefijoPadre-numeroPadre the parent of project prefijo-numero.</summary>
        public string f_str_definirProyecto(string p_str_prefijo, int p_int_documentoNumero, string p_str_prefijoPadre, int p_int_documentoNumeroPadre)
        {
            DataTable t_dtt_proyecto = f_dtt_obtenerProyecto(p_str_prefijo, p_int_documentoNumero);
            if (t_dtt_proyecto.Rows.Count == 0) return respuesta.fallo + "|No existe el proyecto " + p_str_prefijo + "-" + p_int_documentoNumero;
            doc_documento t_obj_documento = new doc_documento(Convert.ToInt32(t_dtt_proyecto.Rows[0]["id"]), idUsuarioActual);
            t_obj_documento.a_int_id_documento = f_int_obtenerID(p_str_prefijoPadre + "-" + p_int_documentoNumeroPadre);
            if (t_obj_documento.a_int_id_documento == 0 || t_obj_documento.a_int_id_documento == t_obj_documento.a_int_id)
                return respuesta.fallo + "|El documento " + p_str_prefijoPadre + "-" + p_int_documentoNumeroPadre + " no puede ser el padre del proyecto";
            string t_str_error = t_obj_documento.f_strActualizar();
            return t_str_error == "" ? respuesta.ok + "|" + t_obj_documento.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>The company's project with that prefix and number (view_doc_documento_proyecto); no rows when there is none.</summary>
        public DataTable f_dtt_obtenerProyecto(string p_str_prefijo, int p_int_documentoNumero)
        {
            return tablaBase.f_dtt_consultar("view_doc_documento_proyecto", "prefijo = @p0 and documento_numero = @p1", "id", "", eid, p_str_prefijo ?? "", p_int_documentoNumero);
        }

        /// <summary>Rewrites project p_int_id (see fp_str_guardar).</summary>
        public string f_str_editardocumentoproyecto(int p_int_id, string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh, string prioridadDocumento, string tercero_cliente, string ducumento_codigo, string p_str_nombre, DateTime p_dat_fechaInicioEstimada, DateTime p_dat_fechaFinEstimado, string p_str_descripcion, double p_dbl_presupuesto)
        {
            doc_documento_proyecto t_obj_proyecto = new doc_documento_proyecto(p_int_id, idUsuarioActual);
            if (t_obj_proyecto.a_int_id == 0) return respuesta.fallo + "|No existe el proyecto " + p_int_id;
            return fp_str_guardar(t_obj_proyecto, documento_padre, prefijo, fecha_fh, fechaSugerida_fh, prioridadDocumento, tercero_cliente, ducumento_codigo, p_str_nombre, p_dat_fechaInicioEstimada, p_dat_fechaFinEstimado, p_str_descripcion, p_dbl_presupuesto);
        }

        public DataTable f_dtt_ConsultarProyecto(string filtro, string p_str_campos)
        {
            return doc_documento_proyecto.f_dttdoc_documento_proyectos(filtro, "", p_str_campos, eid);
        }

        /// <summary>
        /// Gives project p_int_id_proyecto a copy of each stage whose id is in p_arr_id_etapas, with
        /// its plan (name, code, description, planned and projected dates, order, budget) and without
        /// its progress (real dates, completion), through ProyectoEtapa.f_str_crearEtapa, which checks
        /// the dates against the project. Stops at the first stage that fails.
        /// </summary>
        public string f_str_heredar_etapas(int p_int_id_proyecto, string[] p_arr_id_etapas)
        {
            if (new doc_documento_proyecto(p_int_id_proyecto, idUsuarioActual).a_int_id == 0) return respuesta.fallo + "|No existe el proyecto " + p_int_id_proyecto;
            IProyectoEtapa t_obj_etapas = FabricaProyectoEtapa.f_obj_obtenerEtapa(idUsuarioActual, eid);
            foreach (string t_str_id in p_arr_id_etapas ?? new string[0])
            {
                int t_int_id;
                pro_etapa t_obj_etapa = new pro_etapa(int.TryParse(t_str_id, out t_int_id) ? t_int_id : 0, idUsuarioActual);
                if (t_obj_etapa.a_int_id == 0) return respuesta.fallo + "|No existe la etapa " + t_str_id;
                string t_str_resultado = t_obj_etapas.f_str_crearEtapa(t_obj_etapa.a_str_etapa, t_obj_etapa.a_str_etapa_codigo, t_obj_etapa.a_str_descripcion, t_obj_etapa.a_dat_fechaInicioPlaneada_ff, t_obj_etapa.a_dat_fechaInicioProyectada_ff, DateTime.MinValue,
                    t_obj_etapa.a_dat_fechaFinPlaneada_ff, t_obj_etapa.a_dat_fechaFinProyectada_ff, DateTime.MinValue, t_obj_etapa.a_int_orden, 0, t_obj_etapa.a_dbl_porcentajePresupuesto, t_obj_etapa.a_dbl_valorPresupuesto, p_int_id_proyecto);
                if (!t_str_resultado.StartsWith(respuesta.ok + "|")) return t_str_resultado;
            }
            return respuesta.ok + "|" + p_int_id_proyecto;
        }

        /// <summary>
        /// Writes the project's document row and project row (inserts them when new). The estimated
        /// start may not come after the estimated end. documento_padre is the parent document as
        /// "prefijo-numero" (none when empty), prioridadDocumento the code of a priority of projects,
        /// tercero_cliente the code (tercero_codigo) of the client (the user's own client when empty).
        /// A new prefix gives the document the next number of that prefix in the company (a new
        /// document takes it when inserted).
        /// </summary>
        private string fp_str_guardar(doc_documento_proyecto p_obj_documento, string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh, string prioridadDocumento, string tercero_cliente, string ducumento_codigo, string p_str_nombre, DateTime p_dat_fechaInicioEstimada, DateTime p_dat_fechaFinEstimado, string p_str_descripcion, double p_dbl_presupuesto)
        {
            if (p_dat_fechaInicioEstimada > p_dat_fechaFinEstimado) return respuesta.fallo + "|La fecha de inicio es mayor que la de fin";
            int t_int_padre = string.IsNullOrEmpty(documento_padre) ? 0 : f_int_obtenerID(documento_padre);
            if ((t_int_padre == 0 && !string.IsNullOrEmpty(documento_padre)) || (t_int_padre != 0 && t_int_padre == p_obj_documento.a_int_id))
                return respuesta.fallo + "|El documento " + documento_padre + " no puede ser el padre del proyecto";
            if (p_obj_documento.a_str_prefijo != prefijo && p_obj_documento.a_int_id != 0)
            {
                DataTable t_dtt_numero = tablaBase.f_dtt_consultar("doc_documento", "prefijo = @p0 and documento_numero is not null", "documento_numero desc", "top 1 documento_numero", eid, prefijo ?? "");
                p_obj_documento.a_int_documento_numero = t_dtt_numero.Rows.Count > 0 ? Convert.ToInt32(t_dtt_numero.Rows[0]["documento_numero"]) + 1 : 1;
            }
            p_obj_documento.a_int_id_documento = t_int_padre;
            p_obj_documento.a_dat_fecha_fh = fecha_fh;
            p_obj_documento.a_dat_fechaSugerida_fh = fechaSugerida_fh;
            p_obj_documento.a_int_id_prioridadDocumento = f_int_obtenerPrioridadDocumento(enu_tipoDocumento.proyecto, prioridadDocumento ?? "");
            p_obj_documento.a_int_id_tercero_cliente = string.IsNullOrEmpty(tercero_cliente) ? f_int_clienteUsuarioAutenticado() : consultaBD.f_int_buscarValor("tercero_codigo", tercero_cliente, "ter_tercero");
            p_obj_documento.a_str_documento_codigo = ducumento_codigo;
            p_obj_documento.a_str_prefijo = prefijo;
            p_obj_documento.a_str_nombre = p_str_nombre;
            p_obj_documento.a_dat_fechaInicioEstimada_ff = p_dat_fechaInicioEstimada;
            p_obj_documento.a_dat_fechaFinEstimada_ff = p_dat_fechaFinEstimado;
            p_obj_documento.a_str_descripcion = p_str_descripcion;
            p_obj_documento.a_dbl_presupuesto = p_dbl_presupuesto;

            bool t_bol_nuevo = p_obj_documento.a_int_id == 0;
            string t_str_error = t_bol_nuevo ? p_obj_documento.f_strInsertar(uid, eid) : p_obj_documento.f_strActualizar();
            if (t_str_error == "" && t_bol_nuevo) t_str_error = f_str_agregarHistorico(p_obj_documento, p_obj_documento.a_int_id_estadoTipoDocumento, eid, uid, idUsuarioActual, "", false);
            return t_str_error == "" ? respuesta.ok + "|" + p_obj_documento.a_int_id : respuesta.fallo + "|" + t_str_error;
        }
    }
}
