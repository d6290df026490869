/*
 * Manages activity sessions on top of the capadatos data layer: creating, editing, deactivating,
 * assigning and unassigning executors, and querying. Rows that share a SesionActividad_codigo are
 * copies of one session, one per executor, and that code equals the id of the first row created.
 * Before a create or edit is saved, the executor's other sessions are checked for time overlap.
 * After saving, the projected dates of the activity and of its stage are widened to take in the
 * session. Write methods return either a plain conflict message or a respuesta value (ok or
 * fallo), a pipe, and an id or the data layer's error text.
 */
using capadatos;
using samm_datos = capadatos.samm_datos;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;


namespace renrevan
{
    #pragma warning disable CA1050 // Declarar los tipos en espacios de nombres
    /// <summary>
    /// Every interface member is implemented explicitly and forwards to a private method, so the
    /// operations are reachable only through an ISesionActividad reference.
    /// </summary>
    internal class SesionActividad :ISesionActividad
        #pragma warning restore CA1050 // Declarar los tipos en espacios de nombres
    {
        #region metodos polimorfos

        /// <summary>
        /// Passed as the last argument of most data-layer queries and of each f_strInsertar call.
        /// </summary>
        private string eid;
        /// <summary>
        /// User id given to the data-layer constructors that load an existing record by id.
        /// </summary>
        private int id_usuarioActual;

        #region constructores
        /// <summary>
        /// Stores both values without checks; later calls read them.
        /// </summary>
        public SesionActividad(int id_usuarioActual, string eid) 
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }
        #endregion
        #region métodos


        /// <summary>
        /// Rewrites every session whose group id matches with the same activity, duration, code,
        /// name, description and start, while each row keeps its own executor. The data layer
        /// reports success with an empty string, which is turned into the ok prefix and the session
        /// id.
        /// </summary>
        private string fp_str_editar_sesionXgrupo(int id,int p_int_idActividad, int p_int_idejecutor,
            int p_int_idgruposesion,double p_dbl_duracion,string p_str_sesionactividad_codigo,
            string p_str_sesionactividad, string p_str_descripcion,DateTime p_dat_fechaInicio) 
        {
            string respuesta = "";

            ILicencia obj_licencia = FabricaLicencia.f_obj_obtenerLicencia();

            // The filter is built by concatenation, so group 7 becomes "id_GrupoSesion = 7".
            DataTable dtt_datos = capadatos.samm_datos.pro_SesionActividad.f_dttpro_SesionActividades(
                "id_GrupoSesion = "+ p_int_idgruposesion.ToString(),"","","");

            foreach(DataRow dr in dtt_datos.Rows) 
            {
                capadatos.samm_datos.pro_SesionActividad obj_sesion = new 
                capadatos.samm_datos.pro_SesionActividad(int.Parse(dr["id"].ToString()),id_usuarioActual);

                obj_sesion.a_int_id_actividad= p_int_idActividad;
                // The executor comes from the stored row, not from the parameter, so group members
                // keep their own executors.
                obj_sesion.a_int_id_ejecutores=int.Parse(dr["id_ejecutores"].ToString());
                obj_sesion.a_int_id_GrupoSesion = p_int_idgruposesion;
                obj_sesion.a_dbl_duracion = p_dbl_duracion;
                obj_sesion.a_str_SesionActividad_codigo = p_str_sesionactividad_codigo;
                obj_sesion.a_str_SesionActividad = p_str_sesionactividad;
                obj_sesion.a_str_descripcion = p_str_descripcion;
                obj_sesion.a_dat_fecha_inicio = p_dat_fechaInicio;

                // The result is overwritten on each pass, so only the last row's outcome is
                // returned; with no rows the method returns an empty string.
                respuesta = obj_sesion.f_strActualizar(null);
                if (respuesta.Equals(""))
                {
                    respuesta = samm_datos.respuesta.ok.ToString()+"|"+obj_sesion.a_int_id.ToString();
                }
                else
                {
                    respuesta = samm_datos.respuesta.fallo.ToString() + "|" + respuesta;

                }


            }

            return respuesta;
        }

        /// <summary>
        /// Creates the root row of a new session. It checks overlaps for the executor and inserts
        /// the row. It then writes the row's own new id into its code, so later edits and executor
        /// assignments can find every copy by that code.
        /// </summary>
        private string fp_str_crear_SesionActividad(int p_int_idActividad,
            int p_int_idejecutor,
            int p_int_idgruposesion, 
            double p_dbl_duracion, 
            string p_str_sesionactividad_codigo, 
            string p_str_sesionactividad, 
            string p_str_descripcion,
            DateTime p_dat_fechaInicio) 
        {
            string respuesta = "";


            // With no executor there is nothing to overlap; the validator itself also passes
            // executor 0.
            if (p_int_idejecutor > 0)
            {
                string validar = f_str_validar_cruce_sesiones_cear(p_dbl_duracion,p_dat_fechaInicio,p_int_idejecutor,p_int_idActividad);
               if(!validar.Equals("ok")) 
               {
                    // A conflict message is returned without the ok/fallo prefix, and nothing is
                    // written.
                    return validar;
                }
            }

            ILicencia obj_licencia = FabricaLicencia.f_obj_obtenerLicencia();

            capadatos.samm_datos.pro_SesionActividad obj_sesion =
                new capadatos.samm_datos.pro_SesionActividad(1);

            obj_sesion.a_int_id_actividad = p_int_idActividad;
            obj_sesion.a_int_id_ejecutores = p_int_idejecutor;
            obj_sesion.a_int_id_GrupoSesion = p_int_idgruposesion;
            obj_sesion.a_dbl_duracion = p_dbl_duracion;
            // The id is read before the insert, so this value is rewritten below with the id the
            // insert leaves in a_int_id.
            obj_sesion.a_str_SesionActividad_codigo = obj_sesion.a_int_id.ToString();
            obj_sesion.a_str_SesionActividad = p_str_sesionactividad;
            obj_sesion.a_str_descripcion = p_str_descripcion;
            obj_sesion.a_dat_fecha_inicio = p_dat_fechaInicio;

            // An empty string back from the data layer means the insert succeeded.
            respuesta = obj_sesion.f_strInsertar(
                obj_licencia.f_str_obtenerLicencia(false), eid, null);

            if (respuesta.Equals(""))
            {
                respuesta = samm_datos.respuesta.ok.ToString() + "|" + obj_sesion.a_int_id.ToString();


                // The new row's id is passed as the one to leave out, since its own start and
                // duration are passed in directly; the result is not checked.
                f_str_fechas_proyectadas_actividades(p_int_idActividad,obj_sesion.a_int_id, p_dat_fechaInicio, p_dbl_duracion);

                // Reloads the new row and writes its own id into SesionActividad_codigo; the edit,
                // assign and unassign methods all match rows by this code. This update's result
                // does not change the returned string.
                capadatos.samm_datos.pro_SesionActividad obj_sesionActiva =
                    new capadatos.samm_datos.pro_SesionActividad(obj_sesion.a_int_id, 1);

                obj_sesionActiva.a_str_SesionActividad_codigo = obj_sesion.a_int_id.ToString();
                obj_sesionActiva.f_strActualizar(null);

                // Widens the stage's projected dates; this runs only after a successful insert.
                fp_str_editar_fechas_proyectadas_etapa(p_int_idActividad,p_dat_fechaInicio,p_dbl_duracion);
            }
            else
            {
                respuesta = samm_datos.respuesta.fallo.ToString() + "|"
                    + respuesta;
            }

            return respuesta;
        }

        /// <summary>
        /// Edits every active copy of a session, found by the shared code passed in id. All copies
        /// are validated first, and the first conflict is returned before any write, so a conflict
        /// leaves every copy untouched. Only after that is each copy updated. With no matching rows
        /// nothing is written, the result is the ok prefix, and the projected dates are still
        /// recalculated.
        /// </summary>
        private string fp_str_editar_sesionActividad(int id,int p_int_idActividad, int p_int_idejecutor, int p_int_idgruposesion, double p_dbl_duracion, 
                                                    string p_str_sesionactividad_codigo, string p_str_sesionactividad, 
                                                    string p_str_descripcion, DateTime p_dat_fechainicio) 
        {
            string respuesta = "";

            // id is matched against SesionActividad_codigo, not against a row id.
            DataTable dtt_datos = capadatos.samm_datos.pro_SesionActividad.
                f_dttpro_SesionActividades("SesionActividad_codigo = "+id.ToString()+" and active = 1","","",eid);
            
            foreach(DataRow dr in dtt_datos.Rows) 
            {
                int idsesion = int.Parse(dr["id"].ToString());
                // The executor parameter is replaced by each row's stored executor, so every copy
                // is checked against its own executor's calendar.
                p_int_idejecutor=int.Parse(dr["id_ejecutores"].ToString());

                // The edit validator leaves the row itself out of the comparison, so unchanged
                // times do not collide with themselves.
                string validar = f_str_validar_cruce_sesiones_editar(idsesion, p_dbl_duracion, p_dat_fechainicio, p_int_idejecutor, p_int_idActividad,p_str_sesionactividad,p_str_descripcion);
               
                if (!validar.Equals("ok")) 
                {
                    respuesta = validar;
                    return respuesta;
                }


            }

            foreach(DataRow dr in dtt_datos.Rows) 
            {
                int id_sesion = int.Parse(dr["id"].ToString());
                p_int_idejecutor = int.Parse(dr["id_ejecutores"].ToString());

                // In both branches only activity, duration, name, description and start change;
                // executor, group and code stay as stored.
                if (p_int_idejecutor>0)
                {
                    ILicencia obj_licencia = FabricaLicencia.f_obj_obtenerLicencia();

                    capadatos.samm_datos.pro_SesionActividad obj_sesionActiva =
                        new capadatos.samm_datos.pro_SesionActividad(id_sesion, id_usuarioActual);

                    obj_sesionActiva.a_int_id_actividad = p_int_idActividad;
                    obj_sesionActiva.a_dbl_duracion = p_dbl_duracion;
                    obj_sesionActiva.a_str_SesionActividad = p_str_sesionactividad;
                    obj_sesionActiva.a_str_descripcion = p_str_descripcion;
                    obj_sesionActiva.a_dat_fecha_inicio = p_dat_fechainicio;

                    // Each pass overwrites respuesta, so the last copy's update decides the
                    // outcome.
                    respuesta = obj_sesionActiva.f_strActualizar(null);
                }
                else
                {
                    ILicencia obj_licencia = FabricaLicencia.f_obj_obtenerLicencia();

                    capadatos.samm_datos.pro_SesionActividad obj_sesionActiva =
                         new capadatos.samm_datos.pro_SesionActividad(id_sesion,id_usuarioActual);

                    obj_sesionActiva.a_int_id_actividad = p_int_idActividad;
                    obj_sesionActiva.a_dbl_duracion = p_dbl_duracion;
                    obj_sesionActiva.a_str_SesionActividad = p_str_sesionactividad;
                    obj_sesionActiva.a_str_descripcion = p_str_descripcion;
                    obj_sesionActiva.a_dat_fecha_inicio = p_dat_fechainicio;

                    respuesta = obj_sesionActiva.f_strActualizar(null);
                }

               

            }

            // Unlike creation, success carries no id after the pipe.
            if (respuesta.Equals(""))
            {
                respuesta = samm_datos.respuesta.ok.ToString() + "|";




                // id is the code, which equals the root row's id, so the root row is the one left
                // out of the activity's comparison set.
                f_str_fechas_proyectadas_actividades(p_int_idActividad,id, p_dat_fechainicio, p_dbl_duracion);

                fp_str_editar_fechas_proyectadas_etapa(p_int_idActividad, p_dat_fechainicio, p_dbl_duracion);
            }
            else
            {
                respuesta = samm_datos.respuesta.fallo.ToString() + "|"
                    + respuesta;
            }

            return respuesta;
        }

        /// <summary>
        /// Filter and field list go to the data layer as given, with an empty ordering argument.
        /// </summary>
        private DataTable fp_dtt_consultarSesionActividad(String filtro,String campos) {

            return capadatos.samm_datos.pro_SesionActividad.f_dttpro_SesionActividades(filtro,"",campos,eid);
        }

        /// <summary>
        /// Only deactivates: active is set to false before f_strActivar. It touches the single row
        /// with this id, not the other copies sharing its code.
        /// </summary>
        private string fp_str_ActivarDesactivarSesionActividad(int id) 
        {
            string respuesta = "";

            capadatos.samm_datos.pro_SesionActividad ob_sesion =
            new capadatos.samm_datos.pro_SesionActividad(id,id_usuarioActual);
            ob_sesion.a_bol_active = false;
            respuesta = ob_sesion.f_strActivar(null);
            if (respuesta.Equals(""))
            {
                respuesta = samm_datos.respuesta.ok.ToString() + "|" + id.ToString();
            }
            else
            {
                respuesta = samm_datos.respuesta.fallo.ToString()+ "|"
                    + respuesta;
            }

            return respuesta;
        }

        /// <summary>
        /// Returns "ok" or a message naming the executor and the colliding session. Let S and E be
        /// the new start and end, and A and B the stored session's. For positive stored durations,
        /// the five tests together flag any stored session with A &lt; E and B &gt; S, plus one
        /// starting at S, so sessions that only touch end to start pass. Example: a new session at
        /// 08:00 for 2 h ends 10:00; a stored session from 09:00 to 11:00 trips the second test,
        /// while one from 10:00 to 11:00 passes. No row is left out here, unlike in the edit check.
        /// </summary>
        private string f_str_validar_cruce_sesiones_cear(double p_dbl_duracion, DateTime p_dat_fech_inicio, int id_ejecutor, int id_actividad) 
        {
            string resultado = "ok";

            // Executor 0 marks an unassigned copy, which cannot collide.
            if (id_ejecutor==0)
            {
                return resultado;
            }

            // Duration is in hours, so 1.5 from 08:00 ends at 09:30.
            DateTime fecha_finSesion = p_dat_fech_inicio.AddHours(p_dbl_duracion);
            DataTable dtt_sesiones = capadatos.samm_datos.pro_SesionActividad.
                f_dtt_sesionesXejecutor(id_ejecutor);

            if(dtt_sesiones.Rows.Count>0) 
            {
                
            
                    foreach (DataRow dr in dtt_sesiones.Rows)
                    {
                        

                        // Both values are parsed from their string form, so parsing follows the
                        // current culture's number and date formats.
                        double p_dbl_duracion_db = double.Parse(dr["duracion"].ToString());
                        DateTime p_dat_fecha_inicio = DateTime.Parse(dr["fecha_inicio"].ToString());
                        DateTime p_dat_fecha_fin = p_dat_fecha_inicio.AddHours(p_dbl_duracion_db);

                        // The stored session starts before the new one and ends strictly inside
                        // it.
                        if (p_dat_fecha_inicio < p_dat_fech_inicio && (p_dat_fecha_inicio < fecha_finSesion && ( p_dat_fecha_fin > p_dat_fech_inicio && p_dat_fecha_fin < fecha_finSesion)))
                        {
                            return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString()
                                    + " con sesion " + dr["SesionActividad"].ToString();
                        }
                        // The stored session starts inside the new one and ends after it.
                        if (p_dat_fecha_inicio > p_dat_fech_inicio && (p_dat_fecha_inicio < fecha_finSesion && (p_dat_fecha_fin > p_dat_fech_inicio && p_dat_fecha_fin > fecha_finSesion)))
                        {
                            return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString()
                                    + " con sesion " + dr["SesionActividad"].ToString();
                        }

                        // The stored session starts before the new one and ends after the new
                        // start; this also covers one that wholly contains the new session.
                        if (p_dat_fecha_inicio < p_dat_fech_inicio && (p_dat_fecha_inicio < fecha_finSesion 
                            && (p_dat_fecha_fin > p_dat_fech_inicio && p_dat_fecha_fin > p_dat_fecha_inicio)))
                        {
                            return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString()
                                    + " con sesion " + dr["SesionActividad"].ToString();
                        }

                        // The stored session lies inside the new one, starting after it and ending
                        // at or before its end.
                        if (p_dat_fech_inicio < p_dat_fecha_inicio && p_dat_fech_inicio < p_dat_fecha_fin 
                            && (p_dat_fecha_inicio > p_dat_fech_inicio && p_dat_fecha_fin <= fecha_finSesion))
                        {
                            return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString()
                                    + " con sesion " + dr["SesionActividad"].ToString();
                        }

                        // A shared start is a collision whatever the durations.
                        if (p_dat_fech_inicio==p_dat_fecha_inicio)
                        {
                            return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString()
                                    + " con sesion " + dr["SesionActividad"].ToString();
                        }


                    }
                
            
            }

            return resultado;
        }

        /// <summary>
        /// Widens the activity's projected window to cover one session, comparing it with the
        /// activity's other active sessions. When no other active session exists, both dates are
        /// set outright; otherwise the start moves only earlier and the end only later. Example:
        /// with others at 08:00 to 10:00 and 13:00 to 14:00 and a new session at 12:00 for 3 h,
        /// 08:00 is not after 12:00, so the start stays. The latest other end, 14:00, is before
        /// 15:00, so the projected end becomes 15:00. Returns the last update's result or an empty
        /// string.
        /// </summary>
        private string f_str_fechas_proyectadas_actividades(int p_int_id_actividad,int id_sesion_actividad, DateTime p_dat_fecha_inicio, double p_dbl_duracion) 
        {
            string respuesta = "";

            DateTime p_dat_fecha_fin = p_dat_fecha_inicio.AddHours(p_dbl_duracion);

            DataTable dtt_sesiones = capadatos.samm_datos.pro_SesionActividad.f_dttpro_SesionActividades(
                "id_actividad = "+p_int_id_actividad.ToString()+" and id <> "+ id_sesion_actividad.ToString()+" and active  = 1","","",eid);

            if (dtt_sesiones.Rows.Count <= 0) 
            {
                capadatos.samm_datos.pro_actividad obj_actividad =
                new capadatos.samm_datos.pro_actividad(p_int_id_actividad,id_usuarioActual);
                obj_actividad.a_dat_fechainicioProyectada = p_dat_fecha_inicio;
                obj_actividad.a_dat_fechaTerminacionProyectada = p_dat_fecha_fin;
                respuesta=obj_actividad.f_strActualizar(null);
                return respuesta;
            }

            // Earliest other session, taken as top 1 ordered by start ascending; the check above
            // guarantees a row exists.
            DataTable dtt_proyeccionInicial = capadatos.samm_datos.pro_SesionActividad.f_dttpro_SesionActividades(
                "id_actividad = " + p_int_id_actividad.ToString() + "  and id <> "+ id_sesion_actividad.ToString()+" and active =1",
                "[fecha_inicio] asc", "top 1 * ",eid);

            DateTime fecha_inicio = DateTime.Parse(dtt_proyeccionInicial.Rows[0]["fecha_inicio"].ToString());

            // The comparison is with the other sessions, not with the stored projected start, so
            // the projected start becomes the new start whenever the new session precedes them
            // all.
            if (fecha_inicio > p_dat_fecha_inicio) 
            {
                capadatos.samm_datos.pro_actividad obj_actividad =
                new capadatos.samm_datos.pro_actividad(p_int_id_actividad, id_usuarioActual);
                obj_actividad.a_dat_fechainicioProyectada = p_dat_fecha_inicio;
                respuesta=obj_actividad.f_strActualizar(null);
            }

         
            DataTable dtt_proyeccionFinal = capadatos.samm_datos.pro_SesionActividad.f_dttpro_SesionActividades(
                "id_actividad = " + p_int_id_actividad.ToString() + " and active = 1 and id <> "+ id_sesion_actividad.ToString(),
                "[fecha_inicio] desc", "* ",eid);

            // The latest start need not end last, so the end is the maximum of start plus duration
            // over all rows; the query's ordering does not matter here.
            DateTime fecha_fin = dtt_proyeccionFinal.Rows.Cast<DataRow>().Max(dr =>
              DateTime.Parse(dr["fecha_inicio"].ToString()).
              AddHours(double.Parse(dr["duracion"].ToString())));

            // If another session already ends at or after this one, the projected end is left as
            // it is.
            if (fecha_fin < p_dat_fecha_fin) 
            {
                capadatos.samm_datos.pro_actividad obj_actividad =
                new capadatos.samm_datos.pro_actividad(p_int_id_actividad, id_usuarioActual);
                obj_actividad.a_dat_fechaTerminacionProyectada = p_dat_fecha_fin;
                respuesta=obj_actividad.f_strActualizar(null);
                return respuesta;
            }

            return respuesta;
        }

        /// <summary>
        /// Widens the projected dates of the stage holding the activity, comparing against active
        /// sessions of the active activities linked to that stage. The stage is read from the first
        /// active link row, so an activity with no active link makes Rows[0] throw. The stage start
        /// moves to the new start when that is at or before the earliest session start. The stage
        /// end moves to the new start plus duration when the new start is at or after the latest
        /// session start. Update results are discarded, and the method returns an empty string.
        /// </summary>
        private string fp_str_editar_fechas_proyectadas_etapa(int p_int_id_actividad,DateTime p_dat_fecha_inicio,double p_dbl_duracion ) 
        {
            string respuesta = "";
            int id_etapa =
                int.Parse(capadatos.samm_datos.pro_actividad_etapa.f_dttpro_actividad_etapas("id_actividad = "+p_int_id_actividad.ToString()+" and  active = 1",
                "","",eid).Rows[0]["id_etapa"].ToString());

            // Earliest active session across all activities linked to the stage through active
            // link rows.
            DataTable dtt_sesionInicial =
                capadatos.samm_datos.tablas.f_dtt_ejecutarcomando("select top 1 * from pro_sesionactividad as sesion where sesion.id_actividad in" +
                "(select id_actividad from pro_actividad_etapa where id_etapa = " + id_etapa.ToString() + " and active =1 ) and sesion.active = 1  order by fecha_inicio asc");


            if (dtt_sesionInicial.Rows.Count>0) 
            {
                DateTime fecha = DateTime.Parse(dtt_sesionInicial.Rows[0]["fecha_inicio"].ToString());
                // At or before, so a tie still rewrites the stage start.
                if (p_dat_fecha_inicio <= fecha) 
                {
                    capadatos.samm_datos.pro_etapa obj_etapa =
                    new capadatos.samm_datos.pro_etapa(id_etapa, id_usuarioActual);

                    obj_etapa.a_dat_fechaInicioProyectada_ff = p_dat_fecha_inicio;
                    obj_etapa.f_strActualizar(null);
                }
            }
            

            DataTable dtt_sesionFinal =
                capadatos.samm_datos.tablas.f_dtt_ejecutarcomando("select top 1 * from pro_sesionactividad as sesion where sesion.id_actividad in" +
                "(select id_actividad from pro_actividad_etapa where id_etapa = " + id_etapa.ToString() + " and active =1 ) and sesion.active = 1 order by fecha_inicio desc");


            if (dtt_sesionFinal.Rows.Count > 0)
            {
                DateTime fecha = DateTime.Parse(dtt_sesionFinal.Rows[0]["fecha_inicio"].ToString());
                // The test is on starts only; the end written is this session's start plus
                // duration. Example: with a latest stored start of 14:00, a new session at 14:00
                // for 2 h gives a stage end of 16:00.
                if (p_dat_fecha_inicio >= fecha)
                {
                    capadatos.samm_datos.pro_etapa obj_etapa =
                    new capadatos.samm_datos.pro_etapa(id_etapa, id_usuarioActual);

                    obj_etapa.a_dat_fechaFinProyectada_ff = p_dat_fecha_inicio.AddHours(p_dbl_duracion);
                    obj_etapa.f_strActualizar(null);
                }
            }

            return respuesta;
        }

        /// <summary>
        /// Runs the same overlap tests as the creation check, for a session being edited, but first
        /// filters the session's own row out, and the message names only the executor.
        /// </summary>
        private string f_str_validar_cruce_sesiones_editar(int p_int_idsesion, double p_dbl_duracion,
            DateTime p_dat_fech_inicio, int id_ejecutor, int id_actividad,string p_str_sesion_actividad,string p_str_descripcion) 
        {
            string resultado = "ok";

            if (id_ejecutor == 0)
            {
                return resultado;
            }

            // The DataView filter "id <> n" drops the row being edited; without it the session
            // would be compared with its own stored times.
            DataTable dtt_sesiones = new DataView(capadatos.samm_datos.pro_SesionActividad.
               f_dtt_sesionesXejecutor(id_ejecutor), "id <> " + p_int_idsesion, "", DataViewRowState.CurrentRows).ToTable();

            // Duration is in hours here as well.
            DateTime fecha_finSesion = p_dat_fech_inicio.AddHours(p_dbl_duracion);

            

            if (dtt_sesiones.Rows.Count > 0)
            {
                foreach (DataRow dr in dtt_sesiones.Rows)
                {


                    double p_dbl_duracion_db = double.Parse(dr["duracion"].ToString());
                    DateTime p_dat_fecha_inicio = DateTime.Parse(dr["fecha_inicio"].ToString());
                    DateTime p_dat_fecha_fin = p_dat_fecha_inicio.AddHours(p_dbl_duracion_db);

                    // Inclusive variant of the creation check's first test: the stored session
                    // starts at or before the new start and ends inside or exactly at the new end.
                    if (p_dat_fecha_inicio <= p_dat_fech_inicio && (p_dat_fecha_inicio <= fecha_finSesion
                       && (p_dat_fecha_fin > p_dat_fech_inicio && p_dat_fecha_fin <= fecha_finSesion)))
                    {
                        return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString();
                    }
                    if (p_dat_fecha_inicio > p_dat_fech_inicio && (p_dat_fecha_inicio < fecha_finSesion
                        && (p_dat_fecha_fin > p_dat_fech_inicio && p_dat_fecha_fin > fecha_finSesion)))
                    {
                        return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString();
                    }

                    if (p_dat_fecha_inicio < p_dat_fech_inicio && (p_dat_fecha_inicio < fecha_finSesion
                        && (p_dat_fecha_fin > p_dat_fech_inicio && p_dat_fecha_fin > p_dat_fecha_inicio)))
                    {
                        return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString();
                    }

                    if (p_dat_fech_inicio < p_dat_fecha_inicio && p_dat_fech_inicio < p_dat_fecha_fin
                        && (p_dat_fecha_inicio > p_dat_fech_inicio && p_dat_fecha_fin <= fecha_finSesion))
                    {
                        return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString();
                    }

                    // A shared start is a collision whatever the durations.
                    if (p_dat_fecha_inicio == p_dat_fech_inicio)
                    {
                        return "Se cruzan sesiones para el ejecutor " + dr["pro_ejecutores_ejecutores"].ToString();
                    }


                }


            }

            return resultado;
        }

        /// <summary>
        /// Checks a session against its activity and stage: the start must not precede the
        /// activity's planned start, and start plus duration must not pass the planned end of the
        /// stage on the first link row. Returns "ok" or a message. Example: with an activity
        /// planned from 08:00 and a stage planned to end at 18:00, a session at 17:00 for 2 h ends
        /// at 19:00 and is refused. Both lookups read Rows[0], so a missing activity or link row
        /// throws.
        /// </summary>
        private string f_str_validar_fecha_creacion_actividad(int p_int_idactividad, DateTime p_dat_fecha_inicio_sesion,double p_dbl_duracion) 
        {
            string respuesta = "ok";

            DateTime p_dat_fecha_actividda = 
                DateTime.Parse(capadatos.samm_datos.pro_actividad.f_dttpro_actividades("id = "+p_int_idactividad.ToString(),"","",eid).Rows[0]["fechainicioPlaneada"].ToString());

            if (p_dat_fecha_inicio_sesion<p_dat_fecha_actividda) 
            {
                return "la sesión no se puede crear antes de la actividad";
            }

            DateTime p_dat_fecha_etapa =
               DateTime.Parse(capadatos.samm_datos.pro_actividad_etapa.f_dttpro_actividad_etapas("id_actividad = "+p_int_idactividad.ToString(),
               "","",eid).Rows[0]["pro_etapa_fechaFinPlaneada_ff"].ToString());

            
            

            DateTime p_dat_fecha_sesion = p_dat_fecha_inicio_sesion.AddHours(p_dbl_duracion);

            if (p_dat_fecha_etapa<p_dat_fecha_sesion) 
            {
                return "la sesion no puede crearse despues de la etapa";
            }

            return respuesta;
        }

        /// <summary>
        /// Returns the data layer's sessions for one executor, the same set the overlap checks
        /// read.
        /// </summary>
        private DataTable fp_dtt_sesionActividadXejecutores(int p_int_id_ejecutores) 
        {

            return capadatos.samm_datos.pro_SesionActividad.f_dtt_sesionesXejecutor(p_int_id_ejecutores);
        }

        /// <summary>
        /// Forwards the date range and project id unchanged to the data layer.
        /// </summary>
        private DataTable fp_dtt_proyectoSesionesXfecha(DateTime p_dat_fechaInicio,DateTime p_dat_fechafin,int p_int_idproyecto) 
        {

            return capadatos.samm_datos.pro_SesionActividad.f_dtt_proyectoSesionesXfechas(p_dat_fechaInicio,p_dat_fechafin,p_int_idproyecto);
        }

        private DataTable fp_dtt_consultarSesionXidproyecto(int p_int_idproyecto) 
        {

            return capadatos.samm_datos.pro_SesionActividad.f_dtt_sesionesProyecto(p_int_idproyecto);
        }
        /// <summary>
        /// The id list string is passed to the data layer as given.
        /// </summary>
        private DataTable fp_dtt_consultarProyectosXidsSesiones(string p_str_ids_sesiones) 
        {

            return capadatos.samm_datos.pro_SesionActividad.f_dtt_proyectosXidsSesiones(p_str_ids_sesiones);
        }

        /// <summary>
        /// Passes the query text to the general date query together with the id column and the
        /// session table name.
        /// </summary>
        private DataTable fp_dtt_consultar_sesionesXfechas(String consulta) {

            return capadatos.samm_datos.tablas.f_dtt_consulta_fecha_general(consulta, "[id]", "pro_SesionActividad");
        }

        /// <summary>
        /// Adds an executor to a session identified by its code, which is also the root row's id;
        /// times, activity and other fields come from that root row. If an active copy without an
        /// executor exists, the first one receives the executor. Otherwise a new copy with the same
        /// code, group, activity, name, description, start and duration is inserted, and the
        /// activity's projected dates are widened. The overlap check runs in both branches and
        /// leaves no row out, so a copy already held by that executor, if listed for it, shares the
        /// start and is reported.
        /// </summary>
        private string fp_str_asignar_ejecutor_sesion(int id_sesion,int p_int_id_ejecutor) 
        {
            ILicencia obj_licencia = FabricaLicencia.f_obj_obtenerLicencia();

            string respuesta = "";

            DataTable dtt_datos  = capadatos.samm_datos.pro_SesionActividad.
                f_dttpro_SesionActividades("SesionActividad_codigo = "+id_sesion.ToString()+" and active = 1 and id_ejecutores = 0","","",eid);

            // Loaded with id_sesion as a row id; this serves as the session's template because the
            // root row's id equals its code.
            capadatos.samm_datos.pro_SesionActividad obj_sesionAct = new capadatos.samm_datos.pro_SesionActividad(id_sesion,id_usuarioActual);

            if (dtt_datos.Rows.Count>0)
            {
                respuesta= f_str_validar_cruce_sesiones_cear(obj_sesionAct.a_dbl_duracion,obj_sesionAct.a_dat_fecha_inicio,
                    p_int_id_ejecutor,obj_sesionAct.a_int_id_actividad);

                if (respuesta.Equals("ok"))
                {
                    // Only the first unassigned copy is filled, and the returned id is the root
                    // row's, not the filled copy's.
                    respuesta= new capadatos.samm_datos.pro_SesionActividad(int.Parse(dtt_datos.Rows[0]["id"].ToString()), id_usuarioActual)
                    {
                        a_int_id_ejecutores = p_int_id_ejecutor
                    }.f_strActualizar(null);
                    if (respuesta.Equals(""))
                    {
                        respuesta = samm_datos.respuesta.ok.ToString() + "|" + obj_sesionAct.a_int_id.ToString();
                    }
                    else
                    {
                        respuesta = samm_datos.respuesta.fallo.ToString() + "|"
                        + respuesta;
                    }
                }
                else
                {
                    // A conflict message is returned unprefixed, and nothing is written.
                    return respuesta;
                }
                

            }
            else
            {
                respuesta = f_str_validar_cruce_sesiones_cear(obj_sesionAct.a_dbl_duracion, obj_sesionAct.a_dat_fecha_inicio,
                   p_int_id_ejecutor, obj_sesionAct.a_int_id_actividad);

                if (respuesta.Equals("ok"))
                {
                    // The new copy takes the root's code, which ties it to the same session for
                    // later edits and unassignment.
                    capadatos.samm_datos.pro_SesionActividad obj_sesion = new capadatos.samm_datos.pro_SesionActividad(id_usuarioActual);

                    obj_sesion.a_dat_fecha_inicio = obj_sesionAct.a_dat_fecha_inicio;
                    obj_sesion.a_dbl_duracion = obj_sesionAct.a_dbl_duracion;
                    obj_sesion.a_str_descripcion = obj_sesionAct.a_str_descripcion;
                    obj_sesion.a_str_SesionActividad = obj_sesionAct.a_str_SesionActividad;
                    obj_sesion.a_str_SesionActividad_codigo = obj_sesionAct.a_str_SesionActividad_codigo;
                    obj_sesion.a_int_id_ejecutores = p_int_id_ejecutor;
                    obj_sesion.a_int_id_GrupoSesion = obj_sesionAct.a_int_id_GrupoSesion;
                    obj_sesion.a_int_id_actividad = obj_sesionAct.a_int_id_actividad;

                    // The insert uses the same licence and eid arguments as creation.
                    respuesta = obj_sesion.f_strInsertar(obj_licencia.f_str_obtenerLicencia(false),eid,null);

                    if (respuesta.Equals(""))
                    {
                        respuesta = samm_datos.respuesta.ok.ToString() + "|" + obj_sesion.a_int_id.ToString();

                        // Only the activity's dates are updated here; stage dates are left as they
                        // are.
                        f_str_fechas_proyectadas_actividades(obj_sesion.a_int_id_actividad, obj_sesion.a_int_id, obj_sesion.a_dat_fecha_inicio, obj_sesion.a_dbl_duracion);
                    }
                    else
                    {
                        respuesta = samm_datos.respuesta.fallo.ToString() + "|"
                        + respuesta;
                    }
                }
                else 
                {
                    return respuesta;
                }
                
            }

            return respuesta;
        }

        /// <summary>
        /// Removes an executor by clearing id_ejecutores to 0 on the first active copy with this
        /// code and executor, keeping the row so a later assignment can reuse it. With no match
        /// nothing is written and an empty string is returned.
        /// </summary>
        private string fp_str_desasignar_ejecutor_sesion(int id_sesion, int p_int_id_ejecutor) 
        {

            string respuesta = "";

            DataTable dtt_datos = capadatos.samm_datos.pro_SesionActividad.
                f_dttpro_SesionActividades("SesionActividad_codigo = " + id_sesion.ToString() + " and id_ejecutores = " + p_int_id_ejecutor.ToString() + " and active = 1","","",eid);

            if (dtt_datos.Rows.Count>0)
            {
                capadatos.samm_datos.pro_SesionActividad obj_sesionAct = 
                    new capadatos.samm_datos.pro_SesionActividad(int.Parse(dtt_datos.Rows[0]["id"].ToString()),id_usuarioActual);
                obj_sesionAct.a_int_id_ejecutores = 0;
                respuesta = obj_sesionAct.f_strActualizar(null);

                if (respuesta.Equals(""))
                {
                    respuesta = samm_datos.respuesta.ok.ToString() + "|" + obj_sesionAct.a_int_id.ToString();
                }
                else
                {
                    respuesta = samm_datos.respuesta.fallo.ToString() + "|"
                    + respuesta;
                }
            }

            
            return respuesta;
        }
        #endregion
        #endregion
        /// <summary>
        /// Arguments pass through unchanged; the creation routine sets the code from the new row's
        /// id rather than from the code argument.
        /// </summary>
        string ISesionActividad.f_str_crear_SesionActividad
            (int p_int_idActividad, int p_int_idejecutor, 
            int p_int_idgruposesion, double p_dbl_duracion, string p_str_sesionactividad_codigo, 
            string p_str_sesionactividad, string p_str_descripcion, DateTime p_dat_fechainicio)
        {

            return fp_str_crear_SesionActividad(p_int_idActividad,
            p_int_idejecutor,
            p_int_idgruposesion,
            p_dbl_duracion,
            p_str_sesionactividad_codigo,
            p_str_sesionactividad,
            p_str_descripcion,
            p_dat_fechainicio);
                }

        /// <summary>
        /// Here id is the code shared by every copy of the session, not a single row id.
        /// </summary>
        string ISesionActividad.f_str_editar_sesionActividad
            (int id, int p_int_idActividad, int p_int_idejecutor, int p_int_idgruposesion, 
            double p_dbl_duracion,string p_str_sesionactividad_codigo,
            string p_str_sesionactividad, string p_str_descripcion, DateTime p_dat_fechainicio) 
        {
                return fp_str_editar_sesionActividad(id, p_int_idActividad, p_int_idejecutor,
               p_int_idgruposesion, p_dbl_duracion, p_str_sesionactividad_codigo, p_str_sesionactividad, p_str_descripcion, p_dat_fechainicio);
        }

        DataTable ISesionActividad.f_dtt_consultarSesionActividad(string filtro, string campos)
            {
            return fp_dtt_consultarSesionActividad(filtro,campos);
            }

        string ISesionActividad.f_str_ActivarDesactivarSesionActividad(int id) 
        {
            return fp_str_ActivarDesactivarSesionActividad(id);
        }

        DataTable ISesionActividad.f_dtt_sesionActividadXejecutores(int p_int_idEjecutor)
            {
            return fp_dtt_sesionActividadXejecutores(p_int_idEjecutor);
            }

        DataTable ISesionActividad.f_dtt_proyectoSesionesXfecha(DateTime p_dat_fechaInicio, DateTime p_dat_fechafin, int p_int_idproyecto)
            {
            return fp_dtt_proyectoSesionesXfecha(p_dat_fechaInicio,p_dat_fechafin,p_int_idproyecto);
            }

        DataTable ISesionActividad.f_dtt_consultarSesionXidproyecto(int p_int_idproyecto)
            {
            return fp_dtt_consultarSesionXidproyecto(p_int_idproyecto);
            }

        DataTable ISesionActividad.f_dtt_consultarProyectosXidsSesiones(string p_str_ids_sesiones)
            {
            return fp_dtt_consultarProyectosXidsSesiones(p_str_ids_sesiones);
            }

        DataTable ISesionActividad.f_dtt_consultar_sesionesXfechas(string consulta)
            {
            return fp_dtt_consultar_sesionesXfechas(consulta);
            }

        /// <summary>
        /// id_sesion is the session code, which is also the root row's id.
        /// </summary>
        string ISesionActividad.f_str_asignar_ejecutor_sesion(int id_sesion, int p_int_id_ejecutor) 
        {

            return fp_str_asignar_ejecutor_sesion(id_sesion,p_int_id_ejecutor);
        }

        /// <summary>
        /// Both arguments must match an active stored copy for anything to change.
        /// </summary>
        string ISesionActividad.f_str_desasignar_ejecutor_sesion(int id_sesion, int p_int_id_ejecutor) {

            return fp_str_desasignar_ejecutor_sesion(id_sesion,p_int_id_ejecutor);
        }
    }
}
