/*
 * Manages executors in pro_ejecutores and their links to project documents in
 * doc_documento_proyecto_ejecutores. Creating an executor requires a registered user matching the
 * executor name and a code not already in use. Assigning an executor to a project inserts a link,
 * unless an active link already exists, in which case that link is deactivated. Deactivating an
 * executor also clears related rows through Aplicacion.s_eliminarDatosDeIntermedias. Results take
 * the form respuesta.ok|id or respuesta.fallo|message, with the id read from t_obj or t_proeje as
 * left by the latest write.
 */
using capadatos;
using System;
using System.Data;
using samm_logica;
using System.Data.Common;
using System.Resources;
namespace renrevan
{
    class Ejecutores : IEjecutores
    {
        private String eid;
        private int id_usuarioActual;
        private capadatos.samm_datos.pro_ejecutores t_obj;
        /// <summary>
        /// Shared between the assign and link-edit methods, and always replaced before its id is
        /// read.
        /// </summary>
        private capadatos.samm_datos.doc_documento_proyecto_ejecutores t_proeje;

        /// <summary>
        /// Field initializer, so the user lookup is obtained from FabricaUsuario before the
        /// constructor body runs.
        /// </summary>
        InterpreteId Iusuario = FabricaUsuario.f_obtenerUsuario();
        public Ejecutores(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        private static String fp_str_escaparComillas(String p_str_valor)
        {
            return p_str_valor == null ? null : p_str_valor.Replace("'", "''");
        }

        #region ejecutores

        /// <summary>
        /// The executor name doubles as the user name and must resolve to an id above 0. The code
        /// must not match any row in pro_ejecutores, and the filter has no active condition, so
        /// inactive executors still block reuse of a code. For example, if E1 is already stored,
        /// passing E1 returns fallo|El Ejecutor ya existe.
        /// </summary>
        private System.String fp_str_CrearEjecutor(System.String p_str_ejecutores, System.String p_str_ejecutores_codigo
            , System.Double p_dbl_costo, System.String p_str_unidadTiempo
            )
        {

            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
            String res = "";
            int id_usuario = Iusuario.f_int_obtenerID(p_str_ejecutores);
            {
                if (id_usuario > 0)
                {
                    if (fp_dtt_ConsultarEjecutor("ejecutores_codigo='" + fp_str_escaparComillas(p_str_ejecutores_codigo) + "'", "", "").Rows.Count == 0)
                    {
                        t_obj = new capadatos.samm_datos.pro_ejecutores(id_usuarioActual);
                        t_obj.a_int_id_usuario = id_usuario;
                        t_obj.a_str_ejecutores = p_str_ejecutores;
                        t_obj.a_str_ejecutores_codigo = p_str_ejecutores_codigo;
                        t_obj.a_dbl_costo = p_dbl_costo;
                        t_obj.a_str_unidadTiempo = p_str_unidadTiempo;
                        res = t_obj.f_strInsertar(IL.f_str_obtenerLicencia(false), eid);
                    }
                    else
                    {
                        res = "El Ejecutor ya existe";
                    }
                }
                else
                {
                    res = "El usuario no existe";
                }

                if (!res.Equals(""))
                {
                    res = respuesta.fallo + "|" + res;
                }
                else
                {
                    // t_obj is assigned only on the insert branch, and that branch is the only way
                    // res stays empty, so t_obj is set whenever this line runs.
                    res = respuesta.ok + "|" + t_obj.a_int_id;

                }

                return res;


            }


        }
        /// <summary>
        /// Parameters arrive as (filtro, campos, orden) and are passed to the data layer as
        /// (filtro, orden, campos).
        /// </summary>
        System.Data.DataTable fp_dtt_ConsultarEjecutor(String filtro, String campos, String orden)
        {
            return capadatos.samm_datos.pro_ejecutores.f_dttpro_ejecutoreses(filtro, orden, campos, eid);

        }
        System.Data.DataTable fp_dtt_ConsultarAsignado(String filtro, String campos, String orden)
        {
            return capadatos.samm_datos.doc_documento_proyecto_ejecutores.f_dttdoc_documento_proyecto_ejecutoreses(filtro, orden, campos, eid);

        }
        /// <summary>
        /// Loads the executor by id and sets only the code, the cost and the time unit before
        /// updating.
        /// </summary>
        String fp_str_EditarEjecutor(int id_ejecutor, String p_str_ejecutores, String p_str_ejecutores_codigo, double p_dbl_costo, String p_str_unidadTiempo)
        {
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
            {
                String res = "";
                // The check uses the numeric id alone, so an inactive executor can still be
                // edited.
                if (fp_dtt_ConsultarEjecutor("id=" + id_ejecutor, "", "").Rows.Count > 0)
                {

                    t_obj = new capadatos.samm_datos.pro_ejecutores(id_ejecutor, id_usuarioActual);

                    t_obj.a_str_ejecutores_codigo = p_str_ejecutores_codigo;
                    t_obj.a_dbl_costo = p_dbl_costo;
                    t_obj.a_str_unidadTiempo = p_str_unidadTiempo;
                    res = t_obj.f_strActualizar();
                }
                else
                {
                    res = "El Ejecutor no existe";
                }
                if (!res.Equals(""))
                {
                    res = respuesta.fallo + "|" + res;

                }
                else
                {
                    res = respuesta.ok + "|" + t_obj.a_int_id;

                }
                return res;
            }


        }
        /// <summary>
        /// The executor must exist. The method then looks for an active link between the same
        /// project document and executor. With none found it inserts a new link, and with one found
        /// it deactivates it.
        /// </summary>
        String fp_str_AsignarProyecto(int id_ejecutor, int id_documento_proyecto)
        {
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
            {
                String res = "";
                if (fp_dtt_ConsultarEjecutor("id='" + id_ejecutor + "'", "", "").Rows.Count > 0)
                {
                    DataTable dt = fp_dtt_ConsultarAsignado("[id_documento.proyecto]=" + id_documento_proyecto + " and id_ejecutores=" + id_ejecutor + " and active=1", "", "");

                    if (dt.Rows.Count == 0)
                    {
                        t_proeje = new capadatos.samm_datos.doc_documento_proyecto_ejecutores(id_usuarioActual);
                        t_proeje.a_int_id_documento_proyecto = id_documento_proyecto;
                        t_proeje.a_int_id_ejecutores = id_ejecutor;
                      
                        res = t_proeje.f_strInsertar(IL.f_str_obtenerLicencia(false), eid);
                    }
                    else
                    {
                        // Returns directly because fp_desactivar_intermedia already formats its
                        // result as ok or fallo.
                        return fp_desactivar_intermedia(int.Parse(dt.Rows[0]["id"].ToString()));
                    }
                }
                else
                {
                    res = "no existe el ejecutor";
                }

                if (!res.Equals(""))
                {
                    res = respuesta.fallo + "|" + res;

                }
                else
                {
                    res = respuesta.ok + "|" + t_proeje.a_int_id;

                }
                return res;
            }


        }
        /// <summary>
        /// Deactivates the link row p_int_id after confirming it exists. A missing row reports El
        /// Ejecutor no existe.
        /// </summary>
        String fp_str_EditarIntermedia(int p_int_id)
        {
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
            {
                String res = "";
                if (fp_dtt_ConsultarAsignado("id=" + p_int_id, "", "").Rows.Count > 0)
                {
                    t_proeje = new capadatos.samm_datos.doc_documento_proyecto_ejecutores(p_int_id, id_usuarioActual);
                    t_proeje.a_bol_active = false;
                    res = t_proeje.f_strActivar();

                }
                else
                {
                    res = "El Ejecutor no existe";
                }
                if (!res.Equals(""))
                {
                    res = respuesta.fallo + "|" + res;
                }
                else
                {
                    res = respuesta.ok + "|" + t_proeje.a_int_id;

                }
                return res;
            }


        }
        /// <summary>
        /// Deactivates the executor after confirming its id exists. The missing-id message reads El
        /// recurso no existe.
        /// </summary>
        String fp_str_Desactivar(int p_int_id)
        {
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
            {
                String res = "";
                if (fp_dtt_ConsultarEjecutor("id=" + p_int_id, "", "").Rows.Count > 0)
                {

                    t_obj = new capadatos.samm_datos.pro_ejecutores(p_int_id, id_usuarioActual);
                    t_obj.a_bol_active = false;

                    res = t_obj.f_strActivar();

                }
                else
                {
                    res = "El recurso no existe";
                }
                if (!res.Equals(""))
                {
                    res = respuesta.fallo + "|" + res;

                }
                else
                {
                    res = respuesta.ok + "|" + t_obj.a_int_id;
                    // Clearing related rows runs only after the deactivation has succeeded and the
                    // result string is already built, so a failed deactivation leaves them
                    // untouched.
                    samm_logica.Aplicacion.s_eliminarDatosDeIntermedias("pro_ejecutores", p_int_id, id_usuarioActual, eid);
                }
                return res;
            }


        }
        /// <summary>
        /// Deactivates a link row by id with no existence check. The assign method calls it when an
        /// active link is already there.
        /// </summary>
        string fp_desactivar_intermedia(int id)
        { 
                string res = "";
                capadatos.samm_datos.doc_documento_proyecto_ejecutores doc = new capadatos.samm_datos.doc_documento_proyecto_ejecutores(id, id_usuarioActual);
                doc.a_bol_active = false;
                res = doc.f_strActivar();
                if (res.Equals(""))
                {
                    res = respuesta.ok + "|" + doc.a_int_id;

                }
                else
                {
                    res = respuesta.fallo + "|" + res;
                }


                return res;


        }
        #endregion
        #region interpreID
        public string f_str_CrearEjecutor(System.String p_str_ejecutores, System.String p_str_ejecutores_codigo
            , System.Double p_dbl_costo, System.String p_str_unidadTiempo)
        {
            return fp_str_CrearEjecutor(p_str_ejecutores, p_str_ejecutores_codigo, p_dbl_costo, p_str_unidadTiempo);
        }

        public DataTable f_dtt_ConsultarEjecutor(string filtro, string campos, string orden)
        {
            return fp_dtt_ConsultarEjecutor(filtro, campos, orden);
        }

        public string f_str_EditarEjecutor(int id_ejecutor, string p_str_ejecutores, string p_str_ejecutores_codigo, double p_dbl_costo, string p_str_unidadTiempo)
        {
            return fp_str_EditarEjecutor(id_ejecutor, p_str_ejecutores, p_str_ejecutores_codigo, p_dbl_costo, p_str_unidadTiempo);

        }

        public int f_int_obtenerID(String identificador)
        {

            // Looks up the id by matching ejecutores_codigo in pro_ejecutores through
            // ConsultaBD.f_int_buscarValor.
            return new ConsultaBD().f_int_buscarValor("ejecutores_codigo", identificador, "pro_ejecutores");

        }
        /// <summary>
        /// These three lookups are not supported and always throw NotSupportedException.
        /// </summary>
        public System.Collections.ArrayList f_lis_obtenerID(System.Collections.ArrayList p_lis_identificador) { throw new NotSupportedException(); }
        public System.Collections.ArrayList f_lis_obtenerIdentificador(System.Collections.ArrayList p_lis_id) { throw new NotSupportedException(); }
        public string f_str_obtenerIdentificador(int ID) { throw new NotSupportedException(); }

        public string f_str_AsignarProyecto(int id_ejecutor, int id_documento_proyecto)
        {
            return fp_str_AsignarProyecto(id_ejecutor, id_documento_proyecto);
        }
        /// <summary>
        /// Forwards with the same argument order as the private method, which then reorders the
        /// arguments for the data layer.
        /// </summary>
        public DataTable f_dtt_consultarasignado(string filtro, string campos, string orden)
        {
            return fp_dtt_ConsultarAsignado(filtro, campos, orden);
        }

        public string f_str_EditarIntermedia(int p_int_id)
        {
            return fp_str_EditarIntermedia(p_int_id);
        }

        public string f_str_Desactivar(int p_int_id)
        {
            return fp_str_Desactivar(p_int_id);
        }
        #endregion
    }
}
