/*
 * Creates, queries, edits and toggles links between an activity and a milestone through
 * pro_actividad_hito, using numeric ids supplied by the caller. The eid and user id given at
 * construction scope the queries and are carried on writes. Each write that goes ahead builds or
 * reloads a data object in the shared t_obj field and runs insert, update or activate. It returns
 * respuesta text and a pipe, followed by the record id on an empty return or by the data layer's
 * message otherwise.
 */
using System;
using System.Collections;
using System.Data;

namespace renrevan
{
    class ActividadHito : IActividadHito, InterpreteId
    {
        private String eid;
        private int id_usuarioActual;
        /// <summary>
        /// Shared by create, edit and toggle; the success branch of each reads a_int_id from it
        /// right after the write.
        /// </summary>
        private capadatos.samm_datos.pro_actividad_hito t_obj;
        public ActividadHito(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        /// <summary>
        /// No lookup comes before the insert: the milestone and activity ids go straight into the
        /// new object, and the result is shaped from whatever f_strInsertar returns.
        /// </summary>
        private string fp_str_CrearActividadHito(String p_str_actividad_hito, int p_int_idhito, int p_int_idactividad)
        {
            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            string a = "";

            this.t_obj = new capadatos.samm_datos.pro_actividad_hito(this.id_usuarioActual);
            this.t_obj.a_str_actividad_hito = p_str_actividad_hito;
            this.t_obj.a_int_id_hito = p_int_idhito;
            this.t_obj.a_int_id_actividad = p_int_idactividad;

            a = t_obj.f_strInsertar(o_l.f_str_obtenerLicencia(false), eid);

            if (!a.Equals(""))
            {
                a = respuesta.fallo.ToString() + "|" + a;
            }
            else
            {
                a = respuesta.ok.ToString()+"|"+t_obj.a_int_id.ToString();
            }
            return a;

        }


        /// <summary>
        /// Passes orden ahead of campos, then eid, to f_dttpro_actividad_hitos.
        /// </summary>
        private DataTable fp_dtt_ConsultarActividadHito(String filtro, String campos, String orden)
        {
            return capadatos.samm_datos.pro_actividad_hito.f_dttpro_actividad_hitos(filtro,orden,campos,eid);
        }


        /// <summary>
        /// Queries id=N first; only an existing row is reloaded and updated. Otherwise the fixed
        /// not-found text becomes a fallo result.
        /// </summary>
        private String fp_str_EditarActividadHito(int id_actividadHito, String p_str_actividad_hito, int p_int_Idhito, int p_int_Idactividad)
        {
            String r = "";
            if(fp_dtt_ConsultarActividadHito("id=" + id_actividadHito,"","").Rows.Count>0)
            {
                ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
               
                this.t_obj = new capadatos.samm_datos.pro_actividad_hito(id_actividadHito,id_usuarioActual);

                        this.t_obj.a_str_actividad_hito = p_str_actividad_hito;
                        this.t_obj.a_int_id_hito = p_int_Idhito;
                        this.t_obj.a_int_id_actividad = p_int_Idactividad;

                        r = t_obj.f_strActualizar();

            }else{
                r = "NO existe el hito  o la actividad";
            }

            // t_obj is read only when r is empty, which happens only after the update ran.
            if (!r.Equals(""))
            {
                r = respuesta.fallo.ToString()+"|"+ r;
            }
            else { 
                    r = respuesta.ok.ToString()+"|" + t_obj.a_int_id.ToString();
            }
                    return r;
        }


        /// <summary>
        /// Reloads row p_int_idActividadHito into t_obj, sets a_bol_active and calls f_strActivar,
        /// with no existence query beforehand.
        /// </summary>
        private string fp_str_activar_desactivarActividadHito(int p_int_idActividadHito, bool p_bool_active)
        {
            string r = "";
            ILicencia o_l = renrevan.FabricaLicencia.f_obj_obtenerLicencia();
            this.t_obj = new capadatos.samm_datos.pro_actividad_hito(p_int_idActividadHito, id_usuarioActual);
            this.t_obj.a_bol_active = p_bool_active;
               r = this.t_obj.f_strActivar();
                
                
                if (r.Equals(""))
                {
                    r = respuesta.ok.ToString() +"|"+ t_obj.a_int_id.ToString();
                }
                else {
                    r = respuesta.fallo.ToString() +"|"+ r;
                }
            return r;
        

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

        /// <summary>
        /// These public members pass their arguments unchanged to the private implementations.
        /// </summary>
        public String f_str_CrearActividadHito(String p_str_actividad_hito,int p_int_idhito,int p_int_idactividad)
        {
            return fp_str_CrearActividadHito(p_str_actividad_hito, p_int_idhito, p_int_idactividad);
        }


        public DataTable f_dtt_ConsultarActividadHito(String filtro, String campos, String orden)
        {
            return fp_dtt_ConsultarActividadHito(filtro, campos, orden);
        }


        public String f_str_EditarActividadHito(int id_actividadHito,String p_str_actividad_hito,int p_int_Idhito, int p_int_Idactividad)
        {
            return fp_str_EditarActividadHito(id_actividadHito, p_str_actividad_hito, p_int_Idhito, p_int_Idactividad);
        }

        /// <summary>
        /// Reachable only through an IActividadHito reference.
        /// </summary>
        string IActividadHito.f_str_activar_desactivarActividadHito(int p_int_idActividadHito, bool p_bool_active)
        {
            return fp_str_activar_desactivarActividadHito(p_int_idActividadHito, p_bool_active);
        }
    }
}
