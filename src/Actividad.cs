/*
 * Creates, edits, schedules, activates and queries project activities and keeps each parent
 * stage's projected dates in line with them. Replies are built as the name of respuesta.ok or
 * respuesta.fallo, a pipe, and then an id or a data-layer message, although validation and
 * collision failures come back as bare text. Creation and the two edit paths first check the
 * planned window against the stage through f_str_validar_fecha_actividad; the edit paths also
 * check it against linked activities through fp_validar_predecesoras. After a successful write,
 * helper methods rebuild pro_etapa objects to widen or reset the stage's projected start or end.
 * The user id and eid given to the constructor are reused by every call.
 */
using capadatos.samm_datos;
using System;
using System.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace renrevan
{
    internal partial class Actividad : InterpreteId, IActividad
    {
        /// <summary>
        /// Passed as the eid argument to every data-layer insert and query here that takes one; it
        /// is fixed for the life of the instance.
        /// </summary>
        private string eid;
        public Actividad(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }
        #region Metodos privados
        /// <summary>
        /// Shared scratch object that create, edit and activate each overwrite; its a_int_id is
        /// read right after the write to build the reply.
        /// </summary>
        private pro_actividad t_obj;
        private Int32 id_usuarioActual;
        /// <summary>
        /// Order matters: reject a reversed range, check the stage window, insert, link the
        /// activity to the stage, and only then widen the stage's projected dates. The linking step
        /// must come first because the later stage queries find activities through
        /// pro_actividad_etapa.
        /// </summary>
        private string fp_str_CrearActividad(int p_int_idetapa, string p_str_actividad, string p_str_actividad_codigo,
         string p_str_descripcionDetallada, DateTime p_dat_fechainicioPlaneada, DateTime p_dat_fechainicioProyectada,
         DateTime p_dat_fechaInicioReal, double p_dbl_duracion, DateTime p_dat_fechaTerminacionPlaneada,
         DateTime p_dat_fechaTerminacionProyectada, DateTime p_dat_fechaTerminacionReal)
        {
            string resultado = "";
            // Equal start and end pass, so a one-day activity such as 5 Mar to 5 Mar is accepted.
            if (p_dat_fechainicioPlaneada > p_dat_fechaTerminacionPlaneada)
            {
                resultado = respuesta.fallo.ToString() + "|Fecha  de Inicio mayor que Fin";

                return resultado;
            }

            // Besides returning "ok", this call may already have pushed the stage's projected end
            // later, which happens when the activity ends after the stage's planned end.
            var result = f_str_validar_fecha_actividad(p_dat_fechainicioPlaneada, p_dat_fechaTerminacionPlaneada, p_int_idetapa);

            if (!result.Equals("ok"))
            {
                resultado = f_str_validar_fecha_actividad(p_dat_fechainicioPlaneada, p_dat_fechaTerminacionPlaneada, p_int_idetapa);

                // The text comes back without the fallo prefix, for example "La actividad no puede
                // iniciar antes de la etapa".
                return resultado;

            }
            else
            {

                // The license string from this factory is handed to f_strInsertar below.
                ILicencia fabrica = FabricaLicencia.f_obj_obtenerLicencia();
                t_obj = new pro_actividad(this.id_usuarioActual);
                t_obj.a_str_actividad = p_str_actividad;
                t_obj.a_str_actividad_codigo = p_str_actividad_codigo;
                t_obj.a_str_descripcionDetallada = p_str_descripcionDetallada;
                t_obj.a_dat_fechainicioPlaneada = p_dat_fechainicioPlaneada;
                // The projected dates of the new row start out equal to the planned ones.
                t_obj.a_dat_fechainicioProyectada = p_dat_fechainicioPlaneada;
                t_obj.a_dbl_duracion = p_dbl_duracion;
                t_obj.a_dat_fechaTerminacionPlaneada = p_dat_fechaTerminacionPlaneada;
                t_obj.a_dat_fechaTerminacionProyectada = p_dat_fechaTerminacionPlaneada;


                // The data layer signals success with an empty string; any other value is treated
                // as an error message.
                resultado = t_obj.f_strInsertar(fabrica.f_str_obtenerLicencia(false), eid);
                if (!resultado.Equals(""))
                {
                    resultado = respuesta.fallo.ToString() + "|" + resultado;
                }
                else
                {
                    // Success reply, e.g. "ok|57", where 57 is the id read from t_obj after the
                    // insert.
                    resultado = respuesta.ok.ToString() + "|" + t_obj.a_int_id.ToString();

                    //creacion de enlace actividad etapa padre
                    var actividadEtapa = FabricaActividadEtapa.f_obj_crearEtapa(id_usuarioActual, eid);
                    // The return value of the link creation is not inspected, so the reply above
                    // stays "ok" whatever it returns.
                    actividadEtapa.f_str_CrearActividadEtapaXids(p_int_idetapa, t_obj.a_int_id);

                    //editando fechas planeadas para etapa 

                    this.fp_str_edirar_fechas_planeadas_etapa_crear(t_obj.a_int_id, p_int_idetapa, p_dat_fechainicioPlaneada, p_dat_fechaTerminacionPlaneada);

                }

                return resultado;
            }
        }

        private DataTable fp_dtt_ConsultarActividad(string filtro, string campos, String orden)
        {
            // Returns a fixed column list plus a computed avance column from
            // dbo.f_flo_avanceXActividad(id), with null turned into 0.
            return pro_actividad.f_dttpro_actividades(filtro, orden, "[id],[uid] ,[eid],[id_usuario_modifico] ,[id_usuario_creo] ,[fechaModificacion],[fechaCreacion] ,[active] ,[actividad] ,[actividad_codigo] ,[descripcionDetallada] ,[fechainicioPlaneada] ,[fechainicioProyectada] ,[fechaInicioReal] ,[duracion],[fechaTerminacionPlaneada],[fechaTerminacionProyectada] ,[fechaTerminacionReal],isnull(dbo.f_flo_avanceXActividad(id),0) as avance",eid);
        }
        /// <summary>
        /// Edits the full activity record. Order: reject a reversed range, check against linked
        /// activities in both directions, check the stage window, update the row, then recompute
        /// the stage's projected start or end from the saved dates.
        /// </summary>
        private string fp_str_EditarActividad(int p_int_id_etapaPadre, int id_actividad, string p_str_actividad, string p_str_actividad_codigo,
             string p_str_descripcionDetallada, DateTime p_dat_fechainicioPlaneada, DateTime p_dat_fechainicioProyectada,
             DateTime p_dat_fechaInicioReal, double p_dbl_duracion, DateTime p_dat_fechaTerminacionPlaneada,
             DateTime p_dat_fechaTerminacionProyectada, DateTime p_dat_fechaTerminacionReal)
        {
            ILicencia fabrica = FabricaLicencia.f_obj_obtenerLicencia();
            string resultado = "";

            if (p_dat_fechainicioPlaneada > p_dat_fechaTerminacionPlaneada)
            {
                resultado = respuesta.fallo.ToString() + "|Fecha  de Inicio mayor que Fin";
                return resultado;
            }

            // The per-direction checks below run only when at least one dependency row involving
            // this activity is found.
            var query = pro_actividadPredecesora.f_dttpro_actividadPredecesoras("id_actividad_origen = " + id_actividad.ToString() + " or id_actividad_destino = " + id_actividad.ToString() + " and active = 1 and id_actividad_origen in (select id from pro_actividad where active  = 1) and id_actividad_destino in (select id from pro_actividad where active = 1)", "", "", eid);

            if (query.Rows.Count > 0)
            {
                // Rows where this activity is the destination. Each predecessor's planned window
                // is passed as the origin and the new dates as the destination.
                var origenes = pro_actividadPredecesora.f_dttpro_actividadPredecesoras("id_actividad_destino =" + id_actividad.ToString() + " and active = 1 and id_actividad_origen in (select id from pro_actividad where active = 1)", "", "",eid);
                if (origenes.Rows.Count > 0)
                {
                    foreach (DataRow item in origenes.Rows)
                    {
                        // DateTime.Parse uses the current culture on the stringified column, so a
                        // null date becomes an empty string and throws FormatException.
                        var respuestap = fp_validar_predecesoras(p_dat_fechainicioPlaneada, p_dat_fechaTerminacionPlaneada, DateTime.Parse(item["pro_actividad_origen_fechainicioPlaneada"].ToString()), DateTime.Parse(item["pro_actividad_origen_fechaTerminacionPlaneada"].ToString()));
                        if (!respuestap.Equals("ok"))
                        {
                            resultado = "la actividad colisiona con actividades origen";

                            return resultado;
                        }
                    }
                }
                // Rows where this activity is the origin. Here the successor is the destination
                // and the new dates are the origin, so the same rule applies with the roles
                // swapped.
                var destinos = pro_actividadPredecesora.f_dttpro_actividadPredecesoras("id_actividad_origen =" + id_actividad.ToString() + " and active = 1 and id_actividad_destino in (select id from pro_actividad where active = 1)", "", "", eid);
                if (destinos.Rows.Count > 0)
                {
                    foreach (DataRow item in destinos.Rows)
                    {
                        var respuestap = fp_validar_predecesoras(DateTime.Parse(item["pro_actividad_destino_fechainicioPlaneada"].ToString()), DateTime.Parse(item["pro_actividad_destino_fechaTerminacionPlaneada"].ToString()), p_dat_fechainicioPlaneada, p_dat_fechaTerminacionPlaneada);
                        if (!respuestap.Equals("ok"))
                        {
                            resultado = "la actividad colisiona con una actividad destino";

                            return resultado;
                        }
                    }
                }
            }
            // The stage check runs after the dependency checks, so a dependency collision is
            // reported first even when the stage window is also violated.
            var result = f_str_validar_fecha_actividad(p_dat_fechainicioPlaneada, p_dat_fechaTerminacionPlaneada, p_int_id_etapaPadre);

            if (!result.Equals("ok"))
            {
                return f_str_validar_fecha_actividad(p_dat_fechainicioPlaneada, p_dat_fechaTerminacionPlaneada, p_int_id_etapaPadre);
            }

            // Loads the existing row by id. Only the name, code, description, planned start,
            // duration and planned end are set, so projected and real dates keep their stored
            // values.
            t_obj = new pro_actividad(id_actividad, this.id_usuarioActual);
            t_obj.a_str_actividad = p_str_actividad;
            t_obj.a_str_actividad_codigo = p_str_actividad_codigo;
            t_obj.a_str_descripcionDetallada = p_str_descripcionDetallada;
            t_obj.a_dat_fechainicioPlaneada = p_dat_fechainicioPlaneada;
            t_obj.a_dbl_duracion = p_dbl_duracion;
            t_obj.a_dat_fechaTerminacionPlaneada = p_dat_fechaTerminacionPlaneada;

            resultado = t_obj.f_strActualizar();
            if (!resultado.Equals(""))
            {
                resultado = respuesta.fallo.ToString() + "|" + resultado;
            }
            else
            {
                resultado = respuesta.ok.ToString() + "|" + t_obj.a_int_id.ToString();
                // Runs only after a successful update so that its queries see the new dates. Its
                // reply is not merged into the result.
                this.fp_editar_fechas_proyectadas_etapa(p_int_id_etapaPadre, t_obj.a_int_id);
            }
            return resultado;

        }
        /// <summary>
        /// Sets the active flag in either direction; on success it also calls
        /// s_eliminarDatosDeIntermedias for this pro_actividad id, whether activating or
        /// deactivating.
        /// </summary>
        private string fp_str_ActivarDesactivar(int id, Boolean p_bol_active)
        {
            string resultado = "";
            ILicencia fabrica = FabricaLicencia.f_obj_obtenerLicencia();
            t_obj = new pro_actividad(id, this.id_usuarioActual);
            t_obj.a_bol_active = p_bol_active;
            resultado = t_obj.f_strActivar();
            if (resultado.Equals(""))
            {
                resultado = respuesta.ok.ToString() + "|" + id.ToString();
                // Runs only when f_strActivar returned an empty string.
                samm_logica.Aplicacion.s_eliminarDatosDeIntermedias("pro_actividad", id, this.id_usuarioActual, eid);
            }
            else
            {
                resultado = respuesta.fallo.ToString() + "|" + resultado;
            }

            return resultado;
        }

        /// <summary>
        /// Widens the stage around a newly created activity by comparing it with the other active
        /// activities of the stage. An earlier start moves the stage's projected start, a later end
        /// moves its projected end, and a stage with no other activity takes both dates. It always
        /// returns an empty string.
        /// </summary>
        private string  fp_str_edirar_fechas_planeadas_etapa_crear(int p_int_idactividad, int p_int_id_etapa, DateTime p_dat_fech_inicio_planeada, DateTime p_dat_fechafin_planeada)
        {
            String result = "";

             // Excludes the new activity by id, because it was already linked to the stage and
             // would otherwise be compared with itself.
             var query = tablas.f_dtt_ejecutarcomando("select top 1 * from pro_actividad where id in (select id_actividad from pro_actividad_etapa where id_etapa = " + @p_int_id_etapa + " and active =1) and id<>"+ p_int_idactividad +" and active = 1 order by fechainicioPlaneada asc ");

            if(query.Rows.Count > 0)
            {
                
                // This is the earliest planned start among the other activities; for example, with
                // others starting 3 Mar and 8 Mar and a new start of 1 Mar, the stage's projected
                // start becomes 1 Mar.
                var temp_fechainicioactividad = DateTime.Parse(query.Rows[0]["fechainicioPlaneada"].ToString());
                if(p_dat_fech_inicio_planeada < temp_fechainicioactividad)
                {
                    // Each update builds a fresh pro_etapa loaded by id and sets a single field
                    // before saving.
                    pro_etapa etapa = new pro_etapa(p_int_id_etapa , this.id_usuarioActual);
                    etapa.a_dat_fechaInicioProyectada_ff = p_dat_fech_inicio_planeada;
                    etapa.f_strActualizar();
                }

                // The end compared here belongs to the activity that starts last, not necessarily
                // the one that ends last. Rows[0] is safe because the query above found at least
                // one row with the same filter.
                var temp_fechaTerminacionPlaneada = DateTime.Parse(tablas.f_dtt_ejecutarcomando("select top 1 * from pro_actividad where id in (select id_actividad from pro_actividad_etapa where id_etapa = " + @p_int_id_etapa + " and active = 1) and id <>"+ p_int_idactividad +" and active =1 order by fechainicioPlaneada desc ").Rows[0]["fechaTerminacionPlaneada"].ToString());
                if(p_dat_fechafin_planeada > temp_fechaTerminacionPlaneada)
                {
                    pro_etapa etapa = new pro_etapa(p_int_id_etapa, this.id_usuarioActual);
                    etapa.a_dat_fechaFinProyectada_ff = p_dat_fechafin_planeada;
                    etapa.f_strActualizar();
                }
            }
            else
            {
                // The first activity of a stage defines the whole projected window.
                pro_etapa etapa = new pro_etapa(p_int_id_etapa, this.id_usuarioActual);
                etapa.a_dat_fechaInicioProyectada_ff = p_dat_fech_inicio_planeada;
                etapa.a_dat_fechaFinProyectada_ff = p_dat_fechafin_planeada;
                etapa.f_strActualizar();
            }

            return result;
        }

        /// <summary>
        /// Reads the stage's planned window (fechaInicioPlaneada_ff to fechaFinPlaneada_ff) and
        /// checks the activity against it; Rows[0] throws IndexOutOfRangeException if no stage has
        /// this id. For a stage from 1 to 31 Mar, a start on 28 Feb is rejected, while 5 Mar to 10
        /// Apr returns "ok" and moves the stage's projected end to 10 Apr.
        /// </summary>
        private string f_str_validar_fecha_actividad(DateTime p_dat_fechainicioPlaneada, DateTime p_dat_fechaTerminacionPlaneada, Int32 p_int_idetapa)
        {

            DataTable dataTable = pro_etapa.f_dttpro_etapas("id = " + p_int_idetapa, "", "", eid);
            DateTime inicio = DateTime.Parse(dataTable.Rows[0]["fechaInicioPlaneada_ff"].ToString());
            DateTime fin = DateTime.Parse(dataTable.Rows[0]["fechaFinPlaneada_ff"].ToString());

            DateTime fechaInicial = p_dat_fechainicioPlaneada;
            DateTime fechaFinal = p_dat_fechaTerminacionPlaneada;


            if (fechaInicial < inicio)
            {
                return "La actividad no puede iniciar antes de la etapa";
            }

            if (fechaFinal > fin)
            {
                // This side effect happens during validation, before the caller writes the
                // activity, so the stage keeps the later end even if the insert or update that
                // follows fails.
                this.fp_editar_fecha_proyectada_etapa(p_int_idetapa, fechaFinal);
                return "ok";
            }

            return "ok";

        }

        /// <summary>
        /// Called after an edit is saved. If the activity is now the earliest-starting active one
        /// in the stage, the stage's projected start takes its planned start. Otherwise, if it is
        /// the latest-starting one, the stage's projected end takes its planned end. At most one of
        /// the two is updated per call.
        /// </summary>
        private string fp_editar_fechas_proyectadas_etapa(Int32 p_int_id_etapa, Int32 p_int_id_actividad)
        {
            string result = "";

            // The query includes the edited activity itself, so the ordering reflects its newly
            // saved dates.
            var query = tablas.f_dtt_ejecutarcomando("select top 1 * from pro_actividad where id in (select id_actividad from pro_actividad_etapa where id_etapa = " + @p_int_id_etapa + " and active = 1) and active = 1 order by fechainicioPlaneada asc ");

            if (query.Rows.Count > 0)
            {
                var tmp_id_actividad = Int32.Parse(query.Rows[0]["id"].ToString());
                if (p_int_id_actividad == tmp_id_actividad)
                {
                    var tmp_fecha_inicio_proyectada = DateTime.Parse(query.Rows[0]["fechainicioPlaneada"].ToString());
                    pro_etapa etapa = new pro_etapa(p_int_id_etapa, this.id_usuarioActual);
                    etapa.a_dat_fechaInicioProyectada_ff = tmp_fecha_inicio_proyectada;
                    result = etapa.f_strActualizar();
                    if (result.Equals(""))
                    {
                        return respuesta.ok.ToString() + "|" + p_int_id_etapa.ToString();
                    }
                    else
                    {
                        return respuesta.fallo.ToString() + "|" + result;
                    }
                }
                else
                {
                    // No row-count check is needed because the query above already found at least
                    // one active activity under the same conditions.
                    var query2 = tablas.f_dtt_ejecutarcomando("select top 1 * from pro_actividad where id in (select id_actividad from pro_actividad_etapa where id_etapa = " + @p_int_id_etapa + " and active = 1) and active = 1 order by fechainicioPlaneada desc ");
                    var tmp_id_actividad2 = Int32.Parse(query2.Rows[0]["id"].ToString());
                    if (p_int_id_actividad == tmp_id_actividad2)
                    {
                        var tmp_fecha_fin_proyectada = DateTime.Parse(query2.Rows[0]["fechaTerminacionPlaneada"].ToString());
                        pro_etapa etapa = new pro_etapa(p_int_id_etapa, this.id_usuarioActual);
                        etapa.a_dat_fechaFinProyectada_ff = tmp_fecha_fin_proyectada;
                        result = etapa.f_strActualizar();
                        if (result.Equals(""))
                        {
                            return respuesta.ok.ToString() + "|" + p_int_id_etapa.ToString();
                        }
                        else
                        {
                            return respuesta.fallo.ToString() + "|" + result;
                        }
                    }
                }
            }
            // Reached with an empty string when the activity is neither first nor last by start,
            // or when the stage has no active activities.
            return result;

        }

        /// <summary>
        /// Moves only the stage's projected end and returns the data layer's message, which is
        /// empty on success.
        /// </summary>
        private String fp_editar_fecha_proyectada_etapa(Int32 p_int_id_etapa, DateTime p_dat_fechafin_planeada)
        {
            pro_etapa etapa = new pro_etapa(p_int_id_etapa, this.id_usuarioActual);
            etapa.a_dat_fechaFinProyectada_ff = p_dat_fechafin_planeada;
            return etapa.f_strActualizar();
        }

        /// <summary>
        /// The argument is executed as the whole command text rather than being used as a filter on
        /// a fixed query, and no eid is applied.
        /// </summary>
        private DataTable fp_dtt_consultar_actividadXfiltro(String filtro)
        {
            return tablas.f_dtt_ejecutarcomando(filtro);
        }

        /// <summary>
        /// Updates only the planned start and end of an activity. Here the stage window is checked
        /// before the dependency checks, the reverse of the order in the full edit, and the stage's
        /// projected dates are recomputed afterwards.
        /// </summary>
        private string fp_str_editaractividadPlaneadas(Int32 p_int_id_etapa,Int32 p_ind_idactividad, DateTime p_dat_fecha_inicioPlaneada, DateTime p_dat_fecha_finPlaneada)
        {
            // A failure is returned as bare text, before any dependency lookup is made.
            var respuesta1 = this.f_str_validar_fecha_actividad(p_dat_fecha_inicioPlaneada, p_dat_fecha_finPlaneada, p_int_id_etapa);
            if (!respuesta1.Equals("ok"))
            {
                return respuesta1;
            }
            string result = "";

            var query = pro_actividadPredecesora.f_dttpro_actividadPredecesoras("id_actividad_origen = " + p_ind_idactividad + " or id_actividad_destino = " + p_ind_idactividad + " and active = 1 and id_actividad_origen in (select id from pro_actividad where active  = 1) and id_actividad_destino in (select id from pro_actividad where active = 1)", "", "", eid);
            if (query.Rows.Count > 0)
            {
                var origenes = pro_actividadPredecesora.f_dttpro_actividadPredecesoras("id_actividad_destino =" + p_ind_idactividad + " and active = 1 and id_actividad_origen in (select id from pro_actividad where active = 1)", "", "", eid);
                if (origenes.Rows.Count > 0)
                {
                    foreach (DataRow item in origenes.Rows)
                    {
                        var respuestap = fp_validar_predecesoras(p_dat_fecha_inicioPlaneada, p_dat_fecha_finPlaneada, DateTime.Parse(item["pro_actividad_origen_fechainicioPlaneada"].ToString()), DateTime.Parse(item["pro_actividad_origen_fechaTerminacionPlaneada"].ToString()));
                        if (!respuestap.Equals("ok"))
                        {
                            result = "la actividad colisiona con actividades origen";

                            return result;
                        }
                    }
                }
                var destinos = pro_actividadPredecesora.f_dttpro_actividadPredecesoras("id_actividad_origen =" + p_ind_idactividad + " and active = 1 and id_actividad_destino in (select id from pro_actividad where active = 1)", "", "", eid);
                if (destinos.Rows.Count > 0)
                {
                    foreach (DataRow item in destinos.Rows)
                    {
                        var respuestap = fp_validar_predecesoras(DateTime.Parse(item["pro_actividad_destino_fechainicioPlaneada"].ToString()), DateTime.Parse(item["pro_actividad_destino_fechaTerminacionPlaneada"].ToString()), p_dat_fecha_inicioPlaneada, p_dat_fecha_finPlaneada);
                        if (!respuestap.Equals("ok"))
                        {
                            result = "la actividad colisiona con una actividad destino";

                            return result;
                        }
                    }
                }
            }

            this.f_str_validar_fecha_actividad(p_dat_fecha_inicioPlaneada, p_dat_fecha_finPlaneada, p_int_id_etapa);
            // Only the two planned dates are set on the loaded row, so every other column keeps
            // its stored value.
            pro_actividad pro_actividad = new pro_actividad(p_ind_idactividad , this.id_usuarioActual);
            pro_actividad.a_dat_fechainicioPlaneada = p_dat_fecha_inicioPlaneada;
            pro_actividad.a_dat_fechaTerminacionPlaneada = p_dat_fecha_finPlaneada;
            result = pro_actividad.f_strActualizar();
            if (result.Equals(""))
            {
                result = respuesta.ok.ToString() + "|" + pro_actividad.a_int_id.ToString();
                // The stage recomputation runs only after a successful update, and its reply is
                // not merged into the result.
                this.fp_editar_fechas_proyectadas_etapa(p_int_id_etapa, p_ind_idactividad);
            }
            else
            {
                result = respuesta.fallo.ToString() + "|" + result;
            }
            return result;
        }

        /// <summary>
        /// Returns "colision" when the destination's window is not entirely after the origin's end;
        /// otherwise returns "ok". For example, with an origin from 1 to 10 Mar, a destination from
        /// 11 to 15 Mar is "ok"; 10 to 15 Mar collides because the destination starts on or before
        /// the origin's end; 1 to 5 Feb collides through the last test.
        /// </summary>
        private string fp_validar_predecesoras(DateTime p_dat_fecha_inicioDestino, DateTime p_dat_fechafinDestino, DateTime p_dat_fecha_inicioOrigen, DateTime p_dat_fecha_finOrigen)
        {
            string resultado = "ok";

            // Destination starts inside the origin and ends on or after the origin's end.
            if (p_dat_fecha_inicioDestino >= p_dat_fecha_inicioOrigen && p_dat_fecha_inicioDestino <= p_dat_fecha_finOrigen && p_dat_fechafinDestino >= p_dat_fecha_inicioOrigen && p_dat_fechafinDestino >= p_dat_fecha_finOrigen)
            {
                return "colision";
            }

            // Destination starts on or before the origin's start and ends on or after it.
            if (p_dat_fecha_inicioDestino <= p_dat_fecha_inicioOrigen && p_dat_fecha_inicioDestino <= p_dat_fecha_finOrigen && p_dat_fechafinDestino >= p_dat_fecha_inicioOrigen)
            {
                return "colision";
            }

            // Destination lies wholly inside the origin.
            if (p_dat_fecha_inicioDestino >= p_dat_fecha_inicioOrigen && p_dat_fecha_inicioDestino <= p_dat_fecha_finOrigen && p_dat_fechafinDestino >= p_dat_fecha_inicioOrigen && p_dat_fechafinDestino <= p_dat_fecha_finOrigen)
            {
                return "colision";
            }

            // Destination lies wholly before the origin's start. A zero-length destination dated
            // before the origin fails the middle condition here and is returned as "ok".
            if (p_dat_fecha_inicioDestino < p_dat_fecha_inicioOrigen && p_dat_fecha_inicioDestino < p_dat_fechafinDestino && p_dat_fechafinDestino < p_dat_fecha_inicioOrigen && p_dat_fechafinDestino < p_dat_fecha_finOrigen)
            {
                return "colision";
            }

            return resultado;
        }

        /// <summary>
        /// Suggests a start date for the next activity of a stage: the day after the planned end of
        /// the activity that starts last, moved forward past days the project's schedule marks
        /// "no". If the stage has no active activities, the stage's planned start is used. The
        /// result is a DateTime formatted in the current culture.
        /// </summary>
        private string fp_str_obtener_fechaInicioSugerida( int p_int_id_etapa )
        {
            string result = "";

            Int32 p_int_id_documento_proyecto = 0;            

            // The project document id is read before any branch, so a stage with no active project
            // link throws IndexOutOfRangeException even when the schedule is never consulted.
            p_int_id_documento_proyecto = Int32.Parse(doc_documento_proyecto_etapa.f_dttdoc_documento_proyecto_etapas("id_etapa = "+ p_int_id_etapa +" and active  = 1" , "", "", eid).Rows[0]["id_documento.proyecto"].ToString());

            // The campos argument "top 1 *" combined with the descending order on planned start
            // yields the activity that starts last.
            DataTable query  = pro_actividad.f_dttpro_actividades("id in (select id_actividad from pro_actividad_etapa where id_etapa = " + p_int_id_etapa.ToString() +" and active = 1) and active = 1" , "fechaInicioPlaneada desc" , "top 1 *", eid);

            if(query.Rows.Count > 0)
            {
                // Looks up the working-day schedule of the project the stage belongs to; only the
                // first matching row is used.
                DataTable dt_HorarioProyecto = pro_horarioProyecto.f_dttpro_horarioProyectos("[id_documento.proyecto] = " + p_int_id_documento_proyecto + " and active = 1","","", eid);
                
                if(dt_HorarioProyecto.Rows.Count > 0)
                {
                    // Example: a last activity ending Friday 7 Mar, in a schedule with Saturday
                    // and Sunday set to "no", gives a candidate of Sat 8 Mar, then Sun 9 Mar, and
                    // finally returns Mon 10 Mar.
                    DateTime newFecha = DateTime.Parse( query.Rows[0]["fechaTerminacionPlaneada"].ToString()).AddDays(1);

                    System.Globalization.CultureInfo cul = System.Globalization.CultureInfo.CurrentCulture;

                    int continuar = 0;

                    do
                    {
                        // DayNames is indexed by DayOfWeek, where Sunday is 0. The name comes from
                        // the current culture with accents stripped, and it must match a column of
                        // the schedule table or the row indexer throws ArgumentException.
                        var dias = cul.DateTimeFormat.DayNames[(int)newFecha.DayOfWeek];

                        dias = Miscelanea.f_str_quitarTildesTexto(dias);

                        // Only the exact text "no" skips a day; any other value, including an
                        // empty cell, accepts the date.
                        if (dt_HorarioProyecto.Rows[0][dias].ToString().Equals("no"))
                        {
                            newFecha = newFecha.AddDays(1);
                            continuar = 1;
                        }
                        else
                        {
                            result = newFecha.ToString();

                            continuar = 0;
                        }
                    
                    } while (continuar > 0);

                }
                else
                {
                    // With no schedule for the project, the suggestion is simply the next calendar
                    // day.
                    DateTime newFecha = DateTime.Parse(query.Rows[0]["fechaTerminacionPlaneada"].ToString()).AddDays(1);
                    result = newFecha.ToString();
                }

            }
            else
            {
                // With no activities yet, the stage's planned start is parsed and reformatted in
                // the current culture.
                var query2 = pro_etapa.f_dttpro_etapas("id = " + p_int_id_etapa + " and active = 1" , "", "", eid);
                result = DateTime.Parse(query2.Rows[0]["fechaInicioPlaneada_ff"].ToString()).ToString();

            }
                

            return result;
        }


        #endregion
       
        #region Implementacion de la Interprete Id
        /// <summary>
        /// Resolves an identifier to an activity id by searching the actividad column of
        /// pro_actividad through ConsultaBD.
        /// </summary>
        public int f_int_obtenerID(String identificador)
        {
            return (new ConsultaBD()).f_int_buscarValor("actividad", identificador, "pro_actividad");
        }
        #endregion

        #region Metodos Publicos

        /// <summary>
        /// The public members only forward to the private fp_ methods, so the rules above apply to
        /// them unchanged.
        /// </summary>
        public string f_str_CrearActividad(Int32 p_int_idetapa, string p_str_actividad, string p_str_actividad_codigo, string p_str_descripcionDetallada, DateTime p_dat_fechainicioPlaneada, DateTime p_dat_fechainicioProyectada, DateTime p_dat_fechaInicioReal, double p_dbl_duracion, DateTime p_dat_fechaTerminacionPlaneada, DateTime p_dat_fechaTerminacionProyectada, DateTime p_dat_fechaTerminacionReal)
        {
            return fp_str_CrearActividad(p_int_idetapa, p_str_actividad, p_str_actividad_codigo, p_str_descripcionDetallada, p_dat_fechainicioPlaneada, p_dat_fechainicioProyectada, p_dat_fechaInicioReal, p_dbl_duracion, p_dat_fechaTerminacionPlaneada, p_dat_fechaTerminacionProyectada, p_dat_fechaTerminacionReal);
        }

        public DataTable f_dtt_ConsultarActividad(string filtro, string campos, String orden)
        {
            return fp_dtt_ConsultarActividad(filtro, campos, orden);
        }

        public string f_str_EditarActividad(int p_int_id_etapaPadre , int id_actividad, string p_str_actividad, string p_str_actividad_codigo, string p_str_descripcionDetallada, DateTime p_dat_fechainicioPlaneada, DateTime p_dat_fechainicioProyectada, DateTime p_dat_fechaInicioReal, double p_dbl_duracion, DateTime p_dat_fechaTerminacionPlaneada, DateTime p_dat_fechaTerminacionProyectada, DateTime p_dat_fechaTerminacionReal)
        {
            return fp_str_EditarActividad(p_int_id_etapaPadre,id_actividad,p_str_actividad, p_str_actividad_codigo, p_str_descripcionDetallada, p_dat_fechainicioPlaneada, p_dat_fechainicioProyectada, p_dat_fechaInicioReal, p_dbl_duracion, p_dat_fechaTerminacionPlaneada, p_dat_fechaTerminacionProyectada, p_dat_fechaTerminacionReal);
        }
        /// <summary>
        /// This is an explicit interface implementation, so it can be called only through an
        /// IActividad reference; the same holds for the members below.
        /// </summary>
        string IActividad.f_str_ActivarDesactivar(int id, bool p_bol_active)
        {


            return fp_str_ActivarDesactivar(id, p_bol_active);
        }

        DataTable IActividad.f_dtt_consultar_actividadXfiltro(string filtro)
        {
            return fp_dtt_consultar_actividadXfiltro(filtro);
         }

        string IActividad.f_str_editaractividadPlaneadas(int p_int_id_etapa, int p_ind_idactividad , DateTime p_dat_fecha_inicioPlaneada, DateTime p_dat_fecha_finPlaneada)
        {
            return fp_str_editaractividadPlaneadas(p_int_id_etapa, p_ind_idactividad, p_dat_fecha_inicioPlaneada,p_dat_fecha_finPlaneada);
        }


        string IActividad.f_str_obtener_fechaInicioSugerida(int id_etapa)
        {
            return fp_str_obtener_fechaInicioSugerida(id_etapa);
        }

        #endregion
    }
}
