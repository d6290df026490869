/*
 * Manages links between an activity and an executor through the data-layer class
 * pro_actividad_ejecutor. Queries and inserts are scoped by the eid given at construction, and new
 * objects carry the current user id. The public and explicit interface members for creating,
 * querying, editing and activating pass their arguments to private fp_ methods, which do the work.
 * Those methods build or reload a data object, call its insert, update or activate method, and
 * shape the returned text into a result. An empty return becomes the respuesta.ok text, a pipe and
 * the record id; any other text becomes the respuesta.fallo text, a pipe and that text.
 */
using System;
using System.Collections;
using System.Data;

namespace renrevan
{
    class ActividadEjecutores :IActividadEjecutores, InterpreteId
    {
        /// <summary>
        /// Handed as the last argument to the data-layer queries and inserts below, so each of them
        /// works within the same scope.
        /// </summary>
        private String eid;
        private int id_usuarioActual;
        /// <summary>
        /// Holds the record written by the latest create or edit, so the success branch can read
        /// its a_int_id after the write has run.
        /// </summary>
        private capadatos.samm_datos.pro_actividad_ejecutor t_obj;
        public ActividadEjecutores(int id_usuarioActual,String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        /// <summary>
        /// Resolves the activity and executor identifier texts to numeric ids through the
        /// interpreters from FabricaActividad and FabricaEjecutores. A link is inserted only when
        /// both ids are positive.
        /// </summary>
        private string fp_str_CrearActividadEjecutor(String p_str_actividad_ejecutor, String p_str_actividad,String p_str_ejecutores)
        {
            InterpreteId i_id_ejectuores = FabricaEjecutores.f_obj_crearEjecutor(this.id_usuarioActual, this.eid);
            InterpreteId i_id_actividad = FabricaActividad.f_obj_crearActividad(this.id_usuarioActual, eid);

            // An id of zero or below counts as not found. The executor is tested first, so when
            // both lookups fail the message names the executor.
            int ej = i_id_ejectuores.f_int_obtenerID(p_str_ejecutores);
            int ac = i_id_actividad.f_int_obtenerID(p_str_actividad);

            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            String a = "";
            
                if (ej > 0)
                {
                    if (ac > 0)
                    {
                        this.t_obj = new capadatos.samm_datos.pro_actividad_ejecutor(this.id_usuarioActual);
                        this.t_obj.a_str_actividad_ejecutor = p_str_actividad_ejecutor;
                        this.t_obj.a_int_id_actividad = ac;
                        this.t_obj.a_int_id_ejecutores = ej;

                        // The insert receives the license text and eid; an empty return is read as
                        // success below.
                        a =this.t_obj.f_strInsertar(o_l.f_str_obtenerLicencia(false), eid);
                    }
                    else {
                        a = "La actividad no existe";
                    }
                }
                else {
                    a = "El ejecutor no existe";
                }

                // a is empty only when the insert ran and returned nothing, so t_obj has always
                // been assigned when the success branch reads it. For example, an empty insert
                // result with id 42 gives the ok text followed by |42.
                if (!a.Equals(""))
                {
                    a = respuesta.fallo.ToString() + "|" + a;
                }
                else { 
                    a = respuesta.ok.ToString() +"|"+ t_obj.a_int_id.ToString();
                }
                    return a;
        
        }


        /// <summary>
        /// Passes orden ahead of campos, then eid, to f_dttpro_actividad_ejecutores.
        /// </summary>
        private DataTable fp_dtt_ConsultarActividadEjecutor(String filtro, String campos, String orden)
        {
            return capadatos.samm_datos.pro_actividad_ejecutor.f_dttpro_actividad_ejecutores(filtro,orden,campos,eid);
        }


        /// <summary>
        /// Edits an existing link. It first queries with a filter such as id=7 and, only if a row
        /// comes back, reloads record 7, overwrites its description, activity id and executor id,
        /// and calls f_strActualizar. The ids arrive as numbers and are not resolved here.
        /// </summary>
        private String fp_str_EditarActividadEjecutor(int id_actividadEjecutor, String p_str_actividad_ejecutor, int p_int_Idactividad, int p_int_Idejecutores)
        {
            String r = "";
            if(fp_dtt_ConsultarActividadEjecutor("id="+id_actividadEjecutor,"","").Rows.Count>0)
            {
                ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();

                this.t_obj = new capadatos.samm_datos.pro_actividad_ejecutor(id_actividadEjecutor, id_usuarioActual);
                
                        this.t_obj.a_str_actividad_ejecutor = p_str_actividad_ejecutor;
                        this.t_obj.a_int_id_actividad = p_int_Idactividad;
                        this.t_obj.a_int_id_ejecutores = p_int_Idejecutores;

                       
                        r = t_obj.f_strActualizar();

            }else{
                r = "NO existe el ejecutor  o la actividad";
            }

            // Same shaping as the create path: t_obj is read only when the update returned an
            // empty string.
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
        /// Links an executor given by numeric id to an activity given by its identifier text.
        /// Unlike the create path, the resolved activity id goes to the insert without the
        /// positive-id test.
        /// </summary>
        private string fp_str_crearActividadEjecutorXnbActividad(int p_int_idejecutor,String p_str_actividad)
        {
            String r = "";
                ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();

            capadatos.samm_datos.pro_actividad_ejecutor o_pac = new capadatos.samm_datos.pro_actividad_ejecutor(this.id_usuarioActual); 

            InterpreteId i_id_actividad = FabricaActividad.f_obj_crearActividad(id_usuarioActual, eid);

            int id_actividad = i_id_actividad.f_int_obtenerID(p_str_actividad);
                        o_pac.a_int_id_actividad = id_actividad;
                        o_pac.a_int_id_ejecutores = p_int_idejecutor; 

                        r = o_pac.f_strInsertar(o_l.f_str_obtenerLicencia(false), eid);

                        if (r.Equals(""))
                        {
                            r = respuesta.ok.ToString() +"|"+ o_pac.a_int_id.ToString();
                        }else{
                            r =  respuesta.fallo.ToString() +"|"+r;
                        }
            return r;
        }

        /// <summary>
        /// Inserts a link only when no active row already pairs the two ids. For executor 3 and
        /// activity 9 the filter reads id_ejecutores = 3  and id_actividad=9 and active = 1.
        /// </summary>
        private String fp_str_crearActividadEjecutorXids(int p_int_idejecutor, int p_int_idactividad)
        {
            DataTable dt = capadatos.samm_datos.pro_actividad_ejecutor.f_dttpro_actividad_ejecutores("id_ejecutores = "+p_int_idejecutor + "  and id_actividad="+ p_int_idactividad+" and active = 1","","",this.eid);
            String r = "";
            if (dt.Rows.Count == 0)
            {
                ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();

                capadatos.samm_datos.pro_actividad_ejecutor o_pac = new capadatos.samm_datos.pro_actividad_ejecutor(this.id_usuarioActual);
                o_pac.a_int_id_actividad = p_int_idactividad;
                o_pac.a_int_id_ejecutores = p_int_idejecutor;

                r = o_pac.f_strInsertar(o_l.f_str_obtenerLicencia(false), eid);

                if (r.Equals(""))
                {
                    r = respuesta.ok.ToString() +"|"+ o_pac.a_int_id.ToString();
                }
                else {
                    r = respuesta.fallo.ToString() +"|"+r;
                }
            }
            else { 
                // The duplicate case returns this plain text with no ok or fallo prefix, so a
                // caller that splits on the pipe gets a single part.
                r="registro ya creado";
            }
            return r;
        }

        /// <summary>
        /// Reloads the link by p_int_id, sets a_bol_active to the requested state and calls
        /// f_strActivar. The result follows the same ok or fallo pattern.
        /// </summary>
        private String fp_str_activar_desactivar(int p_int_id, int p_int_id_actividad, bool p_bol_active)
        {
            String r = "";

               capadatos.samm_datos.pro_actividad_ejecutor o_pac = new capadatos.samm_datos.pro_actividad_ejecutor(p_int_id,this.id_usuarioActual);
               o_pac.a_bol_active = p_bol_active;

               r = o_pac.f_strActivar();
                
                
                if (r.Equals(""))
                {
                    r = respuesta.ok.ToString() +"|"+ o_pac.a_int_id.ToString();
                }
                else{
                    r = respuesta.fallo.ToString() +"|"+r;
                }
            return r;
        }


        private String f_str_desasignar_ejecutor_actividad(int p_int_idejecutor, int p_int_idactividad)
        {
            String r = "";
            DataTable dt = capadatos.samm_datos.pro_actividad_ejecutor.f_dttpro_actividad_ejecutores("id_ejecutores =  " + p_int_idejecutor.ToString() + " and id_actividad = " + p_int_idactividad.ToString(), "", "", eid);
            return r;
        }

        private String fp_asignar_ejecutor_sesion(int id_actividad, int id_ejecutor)
        {
            string r = "";
            System.Data.DataTable x = capadatos.samm_datos.pro_SesionActividad.f_dttpro_SesionActividades("id_actividad = " + id_actividad.ToString() + " and id_ejecutores = 0 ", "", "", this.eid);

            if (x.Rows.Count > 0)
            {
                capadatos.samm_datos.pro_SesionActividad o_ses = new capadatos.samm_datos.pro_SesionActividad(int.Parse(x.Rows[0]["id"].ToString()),id_usuarioActual);
                o_ses.a_int_id_ejecutores = id_ejecutor;
                r = o_ses.f_strActualizar();
            }

            return r;
        }
        
        /// <summary>
        /// These public entry points pass their arguments unchanged to the private implementations.
        /// </summary>
        public String f_str_CrearActividadEjecutor(String p_str_actividad_ejecutor, String p_str_actividad,String p_str_ejecutores)
        {
            return fp_str_CrearActividadEjecutor(p_str_actividad_ejecutor, p_str_actividad,p_str_ejecutores);
        }


        public DataTable f_dtt_ConsultarActividadEjecutor(String filtro, String campos, String orden)
        {
            return fp_dtt_ConsultarActividadEjecutor(filtro, campos, orden);
        }


        public String f_str_EditarActividadEjecutor(int id_actividadEjecutor,String p_str_actividad_ejecutor,int p_int_Idactividad, int p_int_Idejecutores)
        {
            return fp_str_EditarActividadEjecutor(id_actividadEjecutor, p_str_actividad_ejecutor, p_int_Idactividad, p_int_Idejecutores);
        }

        /// <summary>
        /// Explicit interface implementations like this one are reachable only through an
        /// IActividadEjecutores reference, not through the class type.
        /// </summary>
        String IActividadEjecutores.f_str_crearActividadEjecutorXnbActividad(int p_int_idejecutor, string p_str_actividad)
        {
            return fp_str_crearActividadEjecutorXnbActividad(p_int_idejecutor, p_str_actividad);
        }

        string IActividadEjecutores.f_str_crearActividadEjecutorXids(int p_int_idEjecutor, int p_int_id_actividad)
        {
            return fp_str_crearActividadEjecutorXids(p_int_idEjecutor, p_int_id_actividad);
        }

        string IActividadEjecutores.f_str_activar_desactivar(int p_int_id,int p_int_idactividad,bool p_bol_active)
        {
            return fp_str_activar_desactivar(p_int_id, p_int_idactividad, p_bol_active);
        }




        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotSupportedException();
        }

        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotSupportedException();
        }

        public int f_int_obtenerID(string identificador)
        {
            throw new NotSupportedException();
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotSupportedException();
        }
    }
}
