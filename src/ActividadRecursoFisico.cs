/*
 * Manages the records that link a physical resource to an activity, each with a duration and a
 * quantity, through the data-layer class pro_actividad_recursoFisico. The public and interface
 * methods forward to private fp_ methods. Each write returns respuesta.ok or respuesta.fallo, then
 * "|", then either the affected record id or the data layer's error text. Creation first looks for
 * an active link between the same resource and activity, and if it finds one it deactivates that
 * link instead of inserting a new one. t_obj holds the last record built, and the result string
 * reads its id after the write.
 */
using capadatos;
using System;
using System.Data;
using samm_logica;
using System.Data.Common;
using capadatos.samm_datos;

namespace renrevan
{
    class ActividadRecursoFisico : IActividadRecursoFisico
    {
        /// <summary>
        /// Tenant or environment key that is passed to every data-layer query and insert in this
        /// class.
        /// </summary>
        private String eid;
        private int id_usuarioActual;
        /// <summary>
        /// Shared across the write methods, and each of them replaces it before reading a_int_id,
        /// so the value from one call never feeds the next.
        /// </summary>
        private capadatos.samm_datos.pro_actividad_recursoFisico t_obj;
        public ActividadRecursoFisico(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted literal in a filter
        /// string, for example a'b becomes a''b. A null input returns null.
        /// </summary>
        private static String fp_str_escaparComillas(String p_str_valor)
        {
            return p_str_valor == null ? null : p_str_valor.Replace("'", "''");
        }

        #region Activ_x_rfisico
        string fp_str_CrearDuracion(String p_str_actividad_recursoFisico, String p_str_duracion, int p_int_cantidad, int p_int_idrecursoFisico, int p_int_idactividad)
        {

            // Looks only for active links between this exact resource and activity. Both ids are
            // ints, so they are concatenated without quotes.
            DataTable dt = capadatos.samm_datos.pro_actividad_recursoFisico.f_dttpro_actividad_recursoFisicos("id_recursoFisico = " + p_int_idrecursoFisico + " and id_actividad = " + p_int_idactividad + " and active = 1", "", "", eid);

            if (dt.Rows.Count > 0)
            {
                // When an active link already exists, the first matching row is deactivated
                // (active = false) and that result is returned as it stands. No new row is
                // inserted in this case.
                return fp_str_activar_desactivar_actividad_rfisico(int.Parse(dt.Rows[0]["id"].ToString()), false);
            }

            // The license value obtained here is handed to the insert below.
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();

            {
                String res = "";
                t_obj = new capadatos.samm_datos.pro_actividad_recursoFisico(id_usuarioActual);
                t_obj.a_str_actividad_recursoFisico = p_str_actividad_recursoFisico;
                t_obj.a_str_duracion = p_str_duracion;
                t_obj.a_int_cantidad = p_int_cantidad;
                t_obj.a_int_id_recursoFisico = p_int_idrecursoFisico;
                t_obj.a_int_id_actividad = p_int_idactividad;

                res = t_obj.f_strInsertar(IL.f_str_obtenerLicencia(false), eid);
                // The data layer signals success with an empty string and failure with a message.
                if (!res.Equals(""))
                {
                    res = respuesta.fallo + "|" + res;


                }
                else
                {
                    // On success the result carries t_obj.a_int_id as read after the insert.
                    res = respuesta.ok + "|" + t_obj.a_int_id;

                }
                return res;
            }
        }
        System.Data.DataTable fp_dtt_ConsultarDuracion(String filtro, String campos, String orden)
        {
            // Parameters arrive as (filtro, campos, orden) but go to the data layer as (filtro,
            // orden, campos).
            return capadatos.samm_datos.pro_actividad_recursoFisico.f_dttpro_actividad_recursoFisicos(filtro, orden, campos, eid);
        }
        string fp_str_EditarDuracion(int id_recursoFisico, String p_str_actividad_recursoFisico, String p_str_duracion, int p_int_cantidad, String p_str_recursoFisico, String p_str_actividad)
        {
            String res = "";
            // The existence check compares the resource and activity ids as quoted text and has no
            // active condition. It does not use id_recursoFisico; that id only selects the row
            // that is updated below.
            if (fp_dtt_ConsultarDuracion("id_recursoFisico='" + fp_str_escaparComillas(p_str_recursoFisico) + "' and id_actividad='" + fp_str_escaparComillas(p_str_actividad) + "'", "", "").Rows.Count > 0)
            {
                FabricaLicencia.f_obj_obtenerLicencia();
                t_obj = new capadatos.samm_datos.pro_actividad_recursoFisico(id_recursoFisico, id_usuarioActual);
                t_obj.a_str_actividad_recursoFisico = p_str_actividad_recursoFisico;
                t_obj.a_str_duracion = p_str_duracion;
                t_obj.a_int_cantidad = p_int_cantidad;
                // The two int.Parse calls run only after the query above found rows. A string that
                // is not an integer would throw FormatException here.
                t_obj.a_int_id_recursoFisico = int.Parse(p_str_recursoFisico);
                t_obj.a_int_id_actividad = int.Parse(p_str_actividad);
                res = t_obj.f_strActualizar();
            }
            else
            {
                // This message takes the fallo branch below and becomes respuesta.fallo|NO existe
                // el recurso o la actividad.
                res = "NO existe el recurso o la actividad";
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

        /// <summary>
        /// Loads the link by id, sets its active flag and saves it through f_strActivar. The
        /// creation path calls this with false.
        /// </summary>
        string fp_str_activar_desactivar_actividad_rfisico(int id_actrfsico, bool active)
        {

            String res = "";
            t_obj = new capadatos.samm_datos.pro_actividad_recursoFisico(id_actrfsico, id_usuarioActual);
            t_obj.a_bol_active = active;
            res = t_obj.f_strActivar();
            if (res.Equals(""))
            {

                res = respuesta.ok + "|" + t_obj.a_int_id;
            }
            else
            {
                res = respuesta.fallo + "|" + res;
            }

            return res;
        }
        #endregion

        public string f_str_CrearDuracion(string p_str_actividad_recursoFisico, string p_str_duracion, int p_int_cantidad, int p_int_idrecursoFisico, int p_int_idactividad)
        {
            return fp_str_CrearDuracion(p_str_actividad_recursoFisico, p_str_duracion, p_int_cantidad, p_int_idrecursoFisico, p_int_idactividad);

        }

        public DataTable f_dtt_ConsultarDuracion(string filtro, string campos, string orden)
        {
            return fp_dtt_ConsultarDuracion(filtro, campos, orden);
        }

        public string f_str_EditarDuracion(int id_recursoFisico, string p_str_actividad_recursoFisico, string p_str_duracion, int p_int_cantidad, string p_str_recursoFisico, string p_str_actividad)
        {
            return fp_str_EditarDuracion(id_recursoFisico, p_str_actividad_recursoFisico, p_str_duracion, p_int_cantidad, p_str_recursoFisico, p_str_actividad);
        }

        
        /// <summary>
        /// Explicit interface implementation, so it can only be called through an
        /// IActividadRecursoFisico reference.
        /// </summary>
        string IActividadRecursoFisico.f_str_activar_desactivar_actividad_rfisico(int p_int_id_actividadrfisico, bool active)
        {
            return fp_str_activar_desactivar_actividad_rfisico(p_int_id_actividadrfisico,active);
        }
    }
}
