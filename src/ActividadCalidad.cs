/*
 * Manages the rows in pro_actividad_calidad that link an activity to a quality id: create, edit,
 * query and activate or deactivate. Replies are the name of respuesta.ok or respuesta.fallo, a
 * pipe, and then the row id or the data-layer message. Creating a link that already exists and is
 * active deactivates it instead, so repeated create calls switch the link off and on. The public
 * members are explicit IActividadCalidad implementations that forward to the private methods.
 */
using System;
using capadatos.samm_datos;
using System.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace renrevan
{
    class ActividadCalidad : IActividadCalidad
    {
        /// <summary>
        /// Passed to the data-layer insert and query calls that accept an eid.
        /// </summary>
        private string eid;
        public ActividadCalidad(Int32 id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        #region Variables

        private Int32 id_usuarioActual;

        #endregion


        #region Metodos Privados

        /// <summary>
        /// Inserts a new link unless an active one exists for the same activity and quality. For
        /// example, the first call inserts a row; the second finds it and deactivates it, replying
        /// "ok|&lt;that id&gt;"; a third call sees no active row and inserts a new one.
        /// </summary>
        private string fp_str_crear_actividad_calidad(
         string p_str_actividad_calidad, Int32 p_int_id_actividad, Int32 p_int_id_calidad)
        {
            string v_str_respuesta = "";
            
            var acalidad = pro_actividad_calidad.f_dttpro_actividad_calidades("id_actividad = " + p_int_id_actividad + "  and id_calidad = " + p_int_id_calidad + "  and active = 1", "", "", eid);
            if (acalidad.Rows.Count > 0)
            {
                // The reply comes from the deactivation, not from an insert.
                return fp_str_activar_desactivar_actividad_calidad(Int32.Parse(acalidad.Rows[0]["id"].ToString()) , false) ;
            }
            ILicencia fabrica = FabricaLicencia.f_obj_obtenerLicencia();
            pro_actividad_calidad t_obj = new pro_actividad_calidad(id_usuarioActual);
            t_obj.a_str_actividad_calidad = p_str_actividad_calidad;
            t_obj.a_int_id_actividad = p_int_id_actividad;
            t_obj.a_int_id_calidad = p_int_id_calidad;
            // An empty return from the insert means success; any other text becomes the fallo
            // message.
            v_str_respuesta = t_obj.f_strInsertar(fabrica.f_str_obtenerLicencia(false), eid);
            if (v_str_respuesta.Equals(""))
            {
                v_str_respuesta = respuesta.ok.ToString() + "|" + t_obj.a_int_id.ToString();
            }
            else
            {
                v_str_respuesta = respuesta.fallo.ToString() + "|" + v_str_respuesta;
            }
            return v_str_respuesta;

        }
        /// <summary>
        /// Loads the row by id and overwrites its text and both linked ids, with no duplicate check
        /// like the one in create.
        /// </summary>
        private string fp_str_editar_actividad_calidad(Int32 p_int_id_actividad_calidad,
            string p_str_actividad_calidad, Int32 p_int_id_actividad, Int32 p_int_id_calidad)
        {
            string v_str_respuesta = "";
            ILicencia fabrica = FabricaLicencia.f_obj_obtenerLicencia();
            pro_actividad_calidad t_obj = new pro_actividad_calidad(p_int_id_actividad_calidad, id_usuarioActual);
            t_obj.a_str_actividad_calidad = p_str_actividad_calidad;
            t_obj.a_int_id_actividad = p_int_id_actividad;
            t_obj.a_int_id_calidad = p_int_id_calidad;
            v_str_respuesta = t_obj.f_strActualizar();
            if (v_str_respuesta.Equals(""))
            {
                v_str_respuesta = respuesta.ok.ToString() + "|" + t_obj.a_int_id.ToString();
            }
            else
            {
                v_str_respuesta = respuesta.fallo.ToString() + "|" + v_str_respuesta;
            }
            return v_str_respuesta;
        }


        private DataTable fp_dtt_consultar_actividad_calidad(string p_str_filtro,string p_str_campos)
        {
            // The order argument is always empty, and p_str_campos is passed through as the column
            // list.
            return pro_actividad_calidad.f_dttpro_actividad_calidades(p_str_filtro, "", p_str_campos, eid);
        }

        /// <summary>
        /// An empty return from f_strActivar means success, and the reply then carries the row id.
        /// </summary>
        private string fp_str_activar_desactivar_actividad_calidad(Int32 p_int_id, Boolean active)
        {
            string v_str_respuesta = "";
            ILicencia fabrica = FabricaLicencia.f_obj_obtenerLicencia();
            pro_actividad_calidad t_obj = new pro_actividad_calidad(p_int_id, id_usuarioActual);
            t_obj.a_bol_active = active;
            v_str_respuesta = t_obj.f_strActivar();
            if (v_str_respuesta.Equals(""))
            {
                v_str_respuesta = respuesta.ok.ToString() + "|" + t_obj.a_int_id.ToString();
            }
            else
            {
                v_str_respuesta = respuesta.fallo.ToString() + "|" + v_str_respuesta;
            }
            return v_str_respuesta;
        }
        #endregion

        #region Metodos Publicos
        string IActividadCalidad.f_str_crear_actividad_calidad(string p_str_actividad_calidad, int p_int_id_actividad, int p_int_id_calidad)
        {
            return fp_str_crear_actividad_calidad(p_str_actividad_calidad, p_int_id_actividad,  p_int_id_calidad);
        }

        string IActividadCalidad.f_str_editar_actividad_calidad(int p_int_id_actividad_calidad, string p_str_actividad_calidad, int p_int_id_actividad, int p_int_id_calidad)
        {
            return fp_str_editar_actividad_calidad(p_int_id_actividad_calidad, p_str_actividad_calidad, p_int_id_actividad, p_int_id_calidad);
        }

        System.Data.DataTable IActividadCalidad.f_dtt_consultar_actividad_calidad(string p_str_filtro, string p_str_campos)
        {
            return fp_dtt_consultar_actividad_calidad(p_str_filtro,p_str_campos);
        }
        string IActividadCalidad.f_str_activar_desactivar_actividad_calidad(int p_int_id, bool active)
        {
            return fp_str_activar_desactivar_actividad_calidad(p_int_id,active);
        }
        #endregion

    }
}
