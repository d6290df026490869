/*
 * Creates, queries and edits links between an activity and a project stage through
 * pro_actividad_etapa, scoped by the eid and user id captured at construction. The public and
 * explicit interface members pass their arguments to private fp_ methods. Writes return the
 * respuesta.ok or respuesta.fallo text, a pipe, and either the record id or the data layer's
 * message. An empty return from insert or update counts as success.
 */
using System;
using System.Data;

namespace renrevan
{
    class ActividadEtapa: IActividadEtapa
    {
        private String eid;
        private int id_usuarioActual;
        /// <summary>
        /// Holds the record from the latest create or edit so that its a_int_id can be read once
        /// the write succeeds.
        /// </summary>
        private capadatos.samm_datos.pro_actividad_etapa t_obj;
        public ActividadEtapa(int id_usuarioActual,String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        /// <summary>
        /// Resolves the stage and activity identifier texts to ids through the interpreters from
        /// FabricaProyectoEtapa and FabricaActividad. The stage is tested first, so if both lookups
        /// give zero or less the message reports the stage.
        /// </summary>
        private string fp_str_CrearActividadEtapa(String p_str_actividad_etapa,String p_str_etapa, String p_str_actividad)
        {
            InterpreteId i_id_etapa = FabricaProyectoEtapa.f_obj_obtenerEtapa(id_usuarioActual,eid);
            InterpreteId i_id_actividad = FabricaActividad.f_obj_crearActividad(id_usuarioActual, eid);

            int etp = i_id_etapa.f_int_obtenerID(p_str_etapa);
            int ac = i_id_actividad.f_int_obtenerID(p_str_actividad);

            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            String a = "";
            
                if (etp > 0)
                {
                    if (ac > 0)
                    {
                        this.t_obj = new capadatos.samm_datos.pro_actividad_etapa(this.id_usuarioActual);
                        this.t_obj.a_str_actividad_etapa = p_str_actividad_etapa;
                        this.t_obj.a_int_id_etapa = etp;
                        this.t_obj.a_int_id_actividad = ac;

                        a = this.t_obj.f_strInsertar(o_l.f_str_obtenerLicencia(false), eid);
                    }
                    else {
                        a = "La actividad no existe";
                    }
                }
                else {
                    a = "La etapa no existe";
                }

                // a is empty only when the insert ran and returned nothing, so t_obj is assigned
                // whenever the success branch reads it.
                if (!a.Equals(""))
                {
                    a = respuesta.fallo.ToString()+ "|" + a;
                }
                else { 
                    a = respuesta.ok.ToString() +"|"+ t_obj.a_int_id.ToString();
                }
                    return a;
        
        }


        /// <summary>
        /// Passes orden ahead of campos, then eid, to the data layer.
        /// </summary>
        private DataTable fp_dtt_ConsultarActividadEtapa(String filtro, String campos, String orden)
        {
            return capadatos.samm_datos.pro_actividad_etapa.f_dttpro_actividad_etapas(filtro, orden, campos, eid);
        }


        /// <summary>
        /// Checks that link N exists with the filter id=N, then reloads it and overwrites its
        /// description, stage id and activity id. The new stage and activity ids are used as given,
        /// with no lookup.
        /// </summary>
        private String fp_str_EditarActividadEtapa(int id_actividadEtapa, String p_str_actividad_etapa, int p_int_Idetapa, int p_int_Idactividad)
        {
            String r = "";
            if(fp_dtt_ConsultarActividadEtapa("id="+id_actividadEtapa,"","").Rows.Count>0)
            {
                ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();

                this.t_obj = new capadatos.samm_datos.pro_actividad_etapa(id_actividadEtapa,id_usuarioActual);

                        this.t_obj.a_str_actividad_etapa = p_str_actividad_etapa;
                        this.t_obj.a_int_id_etapa = p_int_Idetapa;
                        this.t_obj.a_int_id_actividad = p_int_Idactividad;

                       
                        r = t_obj.f_strActualizar();

            }else{
                r = "NO existe la etapa  o la actividad";
            }

            if (!r.Equals(""))
            {
                r = respuesta.fallo.ToString() +"|"+ r;
            }
            else { 
                r = respuesta.ok.ToString() +"|"+ t_obj.a_int_id.ToString();
            }
                    return r;
        }

        /// <summary>
        /// Inserts a link straight from numeric ids. No name lookup or duplicate query runs before
        /// the insert.
        /// </summary>
        private String fp_str_CrearActividadEtapaXids(int p_int_idEtapa, int p_int_idActividad)
        {
            String r = "";
                ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();

            capadatos.samm_datos.pro_actividad_etapa o_pac = new capadatos.samm_datos.pro_actividad_etapa(this.id_usuarioActual);
                        o_pac.a_int_id_actividad = p_int_idActividad;
                        o_pac.a_int_id_etapa = p_int_idEtapa;

                        r = o_pac.f_strInsertar(o_l.f_str_obtenerLicencia(false), eid);

                        if (r.Equals(""))
                        {
                            r = respuesta.ok.ToString() +"|"+ o_pac.a_int_id.ToString();
                        }else{
                            r =  respuesta.fallo.ToString()+"|"+ r;
                        }
            return r;
        }
            

        public String f_str_CrearActividadEtapa(string p_str_actividad_etapa, string p_str_etapa, string p_str_actividad)
        {
            return fp_str_CrearActividadEtapa(p_str_actividad_etapa,p_str_etapa, p_str_actividad);
        }


        public DataTable f_dtt_ConsultarActividadEtapa(string filtro, string campos, string orden)
        {
            return fp_dtt_ConsultarActividadEtapa(filtro, campos, orden);
        }


        public String f_str_EditarActividadEtapa(int id_actividadEtapa,String p_str_actividad_etapa,int p_int_Idetapa, int p_int_Idactividad)
        {
            return fp_str_EditarActividadEtapa(id_actividadEtapa, p_str_actividad_etapa, p_int_Idetapa, p_int_Idactividad);
        }

        /// <summary>
        /// Reachable only through an IActividadEtapa reference; it passes its arguments to the
        /// private method.
        /// </summary>
        String IActividadEtapa.f_str_CrearActividadEtapaXids(int p_int_idEtapa, int p_int_idActividad)
        {
            return fp_str_CrearActividadEtapaXids(p_int_idEtapa, p_int_idActividad);
        }

        
    }
}
