/*
 * Records precedence links between an origin activity and a destination activity through
 * pro_actividadPredecesora. Creation runs a schedule check first: both activities are read with
 * pro_actividad and their planned start and end dates are compared, and only the result ok lets
 * the insert proceed. Edit and activate reload a link by id and change it without repeating the
 * check. A successful write returns respuesta.ok text, a pipe and the id, and a data-layer failure
 * returns respuesta.fallo text, a pipe and the message. A failed check returns the check's own
 * text instead.
 */
using System;
using System.Data;

namespace renrevan
{
    class ActividadPredecesora : IActividadPredecesora
    {
        private String eid;
        private int id_usuarioActual;

        public ActividadPredecesora(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        /// <summary>
        /// Any validation text other than ok is returned unchanged, so the caller gets the check's
        /// message in place of an insert result.
        /// </summary>
        private string fp_str_crear_actividadPredecesora(String p_str_actividad_predecesora, string p_str_actividad_predecesoraCodigo, int p_int_idActividadOrigen, int p_int_id_actividadDestino)
        {
            String r = "";
            String b = fp_str_validar_actividad_predecesora(p_int_idActividadOrigen, p_int_id_actividadDestino);
            if(!b.Equals("ok"))
            {
                return b;
            }
            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            capadatos.samm_datos.pro_actividadPredecesora o_ap = new capadatos.samm_datos.pro_actividadPredecesora(id_usuarioActual);

            o_ap.a_str_actividadPredecesora = p_str_actividad_predecesora;
            o_ap.a_str_actividadPredecesora_codigo = p_str_actividad_predecesoraCodigo;
            o_ap.a_int_id_actividad_origen = p_int_idActividadOrigen;
            o_ap.a_int_id_actividad_destino = p_int_id_actividadDestino;
            // The insert receives the license text and eid; an empty return means success, and the
            // id is then read from o_ap.
            r = o_ap.f_strInsertar(o_l.f_str_obtenerLicencia(false), eid);

            if (r.Equals(""))
            {
                r = respuesta.ok.ToString() + "|" + o_ap.a_int_id.ToString();
            }
            else
            {
                r = respuesta.fallo.ToString() +"|"+ r;
            }

            return r;
        }

        /// <summary>
        /// Passes the filter, an empty order and the field list to f_dttpro_actividadPredecesoras,
        /// with an empty string as the last argument.
        /// </summary>
        private DataTable fp_dtt_consultar_actividadPredecesora(String p_str_filtro, String p_str_campos)
        {
            return capadatos.samm_datos.pro_actividadPredecesora.f_dttpro_actividadPredecesoras(p_str_filtro,"",p_str_campos,"");
        }

        /// <summary>
        /// Returns ok when the destination lies wholly after the origin. When the dates overlap or
        /// run the wrong way, it returns respuesta.fallo text followed by a space and a message,
        /// and when either id finds no activity it returns a plain message. The branches are tried
        /// in order and the first match wins; a date combination that matches none leaves r as ok.
        /// </summary>
        private string fp_str_validar_actividad_predecesora(int p_int_id_act_origen, int p_int_id_act_destino)
        {
            string r = "ok";
            DataTable dt1 = capadatos.samm_datos.pro_actividad.f_dttpro_actividades("id =" + p_int_id_act_origen.ToString(), "", "", this.eid);
            DataTable dt2 = capadatos.samm_datos.pro_actividad.f_dttpro_actividades("id =" + p_int_id_act_destino.ToString(), "", "", this.eid);

            if (dt1.Rows.Count > 0 && dt2.Rows.Count > 0)
            {
                // DateTime.Parse throws if a planned date column is empty or cannot be parsed, and
                // that exception leaves the method.
                DateTime fi = DateTime.Parse(dt1.Rows[0]["fechainicioPlaneada"].ToString());
                DateTime ft = DateTime.Parse(dt1.Rows[0]["fechaTerminacionPlaneada"].ToString());

                DateTime fid = DateTime.Parse(dt2.Rows[0]["fechainicioPlaneada"].ToString());
                DateTime ftd = DateTime.Parse(dt2.Rows[0]["fechaTerminacionPlaneada"].ToString());
                
                // Destination starts at or after the origin's end. With the origin on day 1 to day
                // 5 and the destination on day 5 to day 8: 5 > 1, 5 >= 5, 8 > 1 and 8 >= 5 all
                // hold, so the result is ok.
                if (fid > fi && fid >= ft && ftd > fi && ftd >= ft)
                {
                    return r;
                    //la actividad destino inicia despues de la de origen
                }
                else if (fi <= fid && ft >= fid && fi < ftd)
                {
                    // Destination starts inside the origin's span. Origin day 1 to 5 with
                    // destination day 3 to 8 fails the first test because 3 < 5; here 1 <= 3, 5 >=
                    // 3 and 1 < 8 all hold.
                    r = respuesta.fallo.ToString() +" las actividades se cuzan";
                    // final de actividad cruza inicio de destino
                }
                else if (fid >= fi && fid <= ft && ftd >= fi && ftd <= ft) //la actividad destion esta dentro del tiempo de la de origen
                {
                    r = respuesta.fallo.ToString() +" las actividades se cuzan";
                }
                else if (fid < fi && fid < ft && ftd < fi && ftd < ft)
                {
                    // Destination lies wholly before the origin's start, for example destination
                    // day 1 to 2 against origin day 3 to 6.
                    r = respuesta.fallo.ToString() +  " la actividad no puede iniciar antes que la actividad origen";  
                    //actividad destino incia este antes de origen

                }
                else if (ft > fid && ft > ftd)
                {
                    // Origin ends after both destination dates. With origin day 3 to 10 and
                    // destination day 1 to 5, the earlier tests fail (1 < 3, and 5 is not below
                    // 3), while 10 > 1 and 10 > 5 hold.
                    r = respuesta.fallo.ToString() + " la actividad origen incia despues que la de destino";
                    // acividad inicio cruza actividad destino y no es posible preceder
                }
                else if (fi >= fid && fi <= ftd && ft >= fid && ft <= ftd)
                {
                    // Origin lies inside the destination. Origin day 3 to 5 with destination day 1
                    // to 8 fails every earlier test (5 is not above 8) and matches here.
                    r = respuesta.fallo.ToString() +" las actividades se cuzan";
                    //la actividad origen esta incluida dentro del tiempo de la actividad destino
                }
                
            }
            else
            {
                // Either id found no activity. This text carries no respuesta prefix and no pipe.
                r = "no es posible enlazar los elementos";
            }

            return r;
        }

        /// <summary>
        /// Reloads the link and overwrites its texts and both activity ids without running the
        /// schedule check, so an edit can pair activities that the create path would refuse.
        /// </summary>
        private string fp_str_editar_actividadPredecesora(int p_int_idactividadPredecesora,String p_str_actividad_predecesora, string p_str_actividad_predecesoraCodigo, int p_int_idActividadOrigen, int p_int_id_actividadDestino)
        {
            String r = "";
            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            capadatos.samm_datos.pro_actividadPredecesora o_ap = new capadatos.samm_datos.pro_actividadPredecesora(p_int_idactividadPredecesora,id_usuarioActual);

            o_ap.a_str_actividadPredecesora = p_str_actividad_predecesora;
            o_ap.a_str_actividadPredecesora_codigo = p_str_actividad_predecesoraCodigo;
            o_ap.a_int_id_actividad_origen = p_int_idActividadOrigen;
            o_ap.a_int_id_actividad_destino = p_int_id_actividadDestino;
            r = o_ap.f_strActualizar();

            if (r.Equals(""))
            {
                r = respuesta.ok.ToString()+"|"+ o_ap.a_int_id.ToString();
            }
            else
            {
                r = respuesta.fallo.ToString()+"|"+r;
            }

            return r;
        }

        /// <summary>
        /// Sets the active flag on link p_int_idactividadPredecesora through f_strActivar and
        /// shapes the result the same way as the other writes.
        /// </summary>
        private string fp_str_activarDesactivar_actividadPredecedora(int p_int_idactividadPredecesora, bool active)
        {
            String r = "";
            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            capadatos.samm_datos.pro_actividadPredecesora o_ap = new capadatos.samm_datos.pro_actividadPredecesora(p_int_idactividadPredecesora,id_usuarioActual);
            o_ap.a_bol_active = active;
            r = o_ap.f_strActivar();

            if (r.Equals(""))
            {
                r = respuesta.ok.ToString()+"|"+ o_ap.a_int_id.ToString();
            }
            else
            {
                r = respuesta.fallo.ToString()+"|"+r;
            }

            return r;
        }

        /// <summary>
        /// The explicit interface members below pass their arguments to the private methods and are
        /// reachable only through an IActividadPredecesora reference.
        /// </summary>
        String IActividadPredecesora.f_str_crear_actividadPredecesora(string p_str_actividad_predecesora,string p_str_actividad_predecesoraCodigo, int p_int_idActividadOrigen, int p_int_id_actividadDestino)
        {
            return fp_str_crear_actividadPredecesora(p_str_actividad_predecesora, p_str_actividad_predecesoraCodigo, p_int_idActividadOrigen, p_int_id_actividadDestino);
        }

        DataTable IActividadPredecesora.f_dtt_consultar_actividadPredecesora(string p_str_consulta, string p_str_campos)
        {
            return fp_dtt_consultar_actividadPredecesora(p_str_consulta,p_str_campos);
        }

        string IActividadPredecesora.f_str_editar_actividadPredecesora(int p_int_idactividadPredecesora,String p_str_actividad_predecesora,string p_str_actividad_predecesoraCodigo, int p_int_idActividadOrigen, int p_int_id_actividadDestino)
        {
            return fp_str_editar_actividadPredecesora(p_int_idactividadPredecesora, p_str_actividad_predecesora,p_str_actividad_predecesoraCodigo, p_int_idActividadOrigen, p_int_id_actividadDestino);
        }

        string IActividadPredecesora.f_str_activarDesactivar_actividadPredecedora(int p_int_idactividadPredecesora, bool active)
        {
            return fp_str_activarDesactivar_actividadPredecedora(p_int_idactividadPredecesora,active);
        }
    }
}
