/*
 * Maintains links between an activity and a success factor through pro_actividad_factorexito,
 * scoped by eid and recorded against the current user. Creation first looks for an active row with
 * the same activity and factor ids. If one exists, that row is switched off through the activate
 * path instead of inserting a new one; otherwise a new row is inserted. Edit and activate reload a
 * row by id, change it, and report respuesta text, a pipe, and the id or the data layer's message.
 */
using System;
using System.Data;

namespace renrevan
{
    class ActividadFactorExito : IActividadFactorExito
    {
        private String eid;
        private int id_usuarioActual;
       
        public ActividadFactorExito(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        /// <summary>
        /// Example: activity 4 and factor 2 build the filter id_actividad = 4 and id_factorexito =
        /// 2 and active = 1.
        /// </summary>
        private String fp_str_crear_actividad_factorexito(String p_str_actividad_factor_exito, int p_int_id_actividad, int p_int_idfactorexito) 
        {
            String r = "";
            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            capadatos.samm_datos.pro_actividad_factorexito o_pactoco = new capadatos.samm_datos.pro_actividad_factorexito(id_usuarioActual);
         
            System.Data.DataTable dtt = capadatos.samm_datos.pro_actividad_factorexito.f_dttpro_actividad_factorexitos("id_actividad = "+p_int_id_actividad.ToString()+" and id_factorexito = " + p_int_idfactorexito.ToString()+" and active = 1","","",this.eid);

            // When a matching active row exists, the first row's id column is parsed, passed with
            // false to the activate path, and that result is returned directly.
            if (dtt.Rows.Count > 0)
            {
                return fp_str_activar_desactivar_actividad_factorexito(int.Parse(dtt.Rows[0]["id"].ToString()),false);
            }

            o_pactoco.a_str_actividad_factorexito = p_str_actividad_factor_exito;
            o_pactoco.a_int_id_actividad = p_int_id_actividad;
            o_pactoco.a_int_id_factorexito = p_int_idfactorexito;
            // The insert receives the license text and eid; an empty return means success, and the
            // id is then read from the same object.
            r = o_pactoco.f_strInsertar(o_l.f_str_obtenerLicencia(false), eid);

            if (r.Equals(""))
            {
                r = respuesta.ok.ToString()+"|"+ o_pactoco.a_int_id.ToString();
            }
            else
            {
                r =  respuesta.fallo.ToString()+"|"+ r;
            }

            return r;
        }

        /// <summary>
        /// Reloads row p_int_id and overwrites its description and both ids. No existence query
        /// comes before the update, so the result for a missing id depends on what f_strActualizar
        /// returns.
        /// </summary>
        private String fp_str_editar_actividad_factor_exito(int p_int_id, String p_str_actividad_factor_exito, int p_int_id_actividad, int p_int_idfactorexito)
        {
            String r = "";
            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            capadatos.samm_datos.pro_actividad_factorexito pac = new capadatos.samm_datos.pro_actividad_factorexito(p_int_id, id_usuarioActual);
            pac.a_str_actividad_factorexito = p_str_actividad_factor_exito;
            pac.a_int_id_actividad = p_int_id_actividad;
            pac.a_int_id_factorexito = p_int_idfactorexito;
            r = pac.f_strActualizar();

            if (r.Equals(""))
            {
                r = respuesta.ok.ToString() +"|"+ pac.a_int_id.ToString();
            }
            else
            {
                r = respuesta.fallo.ToString()+"|" +r;
            }

            return r;
        }

        /// <summary>
        /// Sets the active flag on row p_int_id through f_strActivar. The create path also calls
        /// this method with false.
        /// </summary>
        private String fp_str_activar_desactivar_actividad_factorexito(int p_int_id, bool active)
        {
            String r = "";
            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            capadatos.samm_datos.pro_actividad_factorexito pac = new capadatos.samm_datos.pro_actividad_factorexito(p_int_id, id_usuarioActual);
            pac.a_bol_active = active;
            r = pac.f_strActivar();

            if (r.Equals(""))
            {
                r = respuesta.ok.ToString() +"|"+ pac.a_int_id.ToString();
            }
            else
            {
                r = respuesta.fallo.ToString()+"|" + r;
            }

            return r;
        }

        /// <summary>
        /// Passes the filter, an empty order and the field list, with eid, to the data layer.
        /// </summary>
        private DataTable fp_dtt_consultar_actividad_factorexito(string p_str_consulta, string p_str_campos)
        {
            return capadatos.samm_datos.pro_actividad_factorexito.f_dttpro_actividad_factorexitos( p_str_consulta, "", p_str_campos, eid);
        }

        /// <summary>
        /// The explicit interface members below pass their arguments to the private methods and are
        /// reachable only through an IActividadFactorExito reference.
        /// </summary>
        String IActividadFactorExito.f_str_crear_actividad_factorexito(String p_str_actividad_factor_exito, int p_int_id_actividad, int p_int_idfactorexito)
            {
            return fp_str_crear_actividad_factorexito(p_str_actividad_factor_exito,p_int_id_actividad,p_int_idfactorexito);
            }

        String IActividadFactorExito.f_dtr_editar_actividad_factor_exito(int p_int_id, String p_str_actividad_factor_exito, int p_int_id_actividad, int p_int_idfactorexito)
        {
            return fp_str_editar_actividad_factor_exito(p_int_id, p_str_actividad_factor_exito, p_int_id_actividad, p_int_idfactorexito);
        }

        String IActividadFactorExito.f_str_activar_desactivar_actividad_factorexito(int p_int_id, bool active)
        {
            return fp_str_activar_desactivar_actividad_factorexito(p_int_id,active);
        }

        DataTable IActividadFactorExito.f_dtt_consultar_actividad_factorexito(string p_str_consulta, string p_str_campos)
        {
            return fp_dtt_consultar_actividad_factorexito(p_str_consulta,p_str_campos);
        }
    }
}
