/*
 * Records service requests in seg_registroPeticion and later marks their outcome.
 * f_int_registrarPeticion inserts a row and keeps it in m_obj_registro. Every
 * s_marcarRespuestaPeticion overload ends in the five-argument one, which updates the row by id
 * and refreshes the kept record when the ids match. The overload without an id needs a prior
 * registration on the same instance.
 */
using System;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Log of the requests made to the services (seg_registroPeticion). The object remembers the
    /// last request it registered, which the overload of s_marcarRespuestaPeticion without an id marks.
    /// </summary>
    public class UtilizacionServicios : IUtilizacionServicios
    {
        /// <summary>
        /// Holds the last request registered, or its updated copy once its response is marked; it
        /// is null until the first registration.
        /// </summary>
        private seg_registroPeticion m_obj_registro;

        public int f_int_registrarPeticion(int p_int_usuario, String p_str_urlServicio, String p_str_modulo, String p_str_aplicacion)
        {
            return f_int_registrarPeticion(p_int_usuario, p_str_urlServicio, p_str_modulo, p_str_aplicacion, null);
        }

        public int f_int_registrarPeticion(int p_int_usuario, String p_str_urlServicio, String p_str_modulo, String p_str_aplicacion, String p_str_peticion)
        {
            m_obj_registro = new seg_registroPeticion(p_int_usuario)
            {
                a_int_id_usuario = p_int_usuario,
                a_str_urlServicio = p_str_urlServicio,
                a_str_modulo = p_str_modulo,
                a_str_aplicacion = p_str_aplicacion,
                a_str_peticion = p_str_peticion,
                a_dat_fechaPeticion_fh = DateTime.Now
            };
            // An empty string from f_strInsertar counts as success and yields the record's
            // a_int_id; any other text yields 0, though m_obj_registro still holds that record.
            return m_obj_registro.f_strInsertar("", "") == "" ? m_obj_registro.a_int_id : 0;
        }

        public void s_marcarRespuestaPeticion(int p_int_idPeticion, bool p_bol_esExitosa, String p_str_mensajeRespuesta)
        {
            s_marcarRespuestaPeticion(p_int_idPeticion, p_bol_esExitosa, p_str_mensajeRespuesta, false, null);
        }

        public void s_marcarRespuestaPeticion(int p_int_idPeticion, bool p_bol_esExitosa, String p_str_mensajeRespuesta, bool p_bol_resEnArchivo)
        {
            s_marcarRespuestaPeticion(p_int_idPeticion, p_bol_esExitosa, p_str_mensajeRespuesta, p_bol_resEnArchivo, null);
        }

        public void s_marcarRespuestaPeticion(int p_int_idPeticion, bool p_bol_esExitosa, String p_str_mensajeRespuesta, bool p_bol_resEnArchivo, string p_str_codigo)
        {
            // A fresh object is built for the update, so the kept record is left as it was while
            // f_strActualizar runs.
            seg_registroPeticion t_obj_registro = new seg_registroPeticion(p_int_idPeticion, 0);
            t_obj_registro.a_bol_esExitosa = p_bol_esExitosa;
            t_obj_registro.a_str_mensajeRespuesta = p_str_mensajeRespuesta;
            t_obj_registro.a_bol_resEnArchivo = p_bol_resEnArchivo;
            t_obj_registro.a_str_codigo = p_str_codigo;
            t_obj_registro.a_dat_fechaRespuesta_fh = DateTime.Now;
            t_obj_registro.f_strActualizar();
            // The updated object replaces the kept record only when the marked id matches it;
            // marking an older id leaves m_obj_registro untouched.
            if (m_obj_registro != null && m_obj_registro.a_int_id == p_int_idPeticion) m_obj_registro = t_obj_registro;
        }

        public void s_marcarRespuestaPeticion(bool p_bol_esExitosa, String p_str_mensajeRespuesta, bool p_bol_resEnArchivo, string p_str_codigo)
        {
            // If this instance has registered nothing, the call does nothing and raises no error.
            if (m_obj_registro != null)
                s_marcarRespuestaPeticion(m_obj_registro.a_int_id, p_bol_esExitosa, p_str_mensajeRespuesta, p_bol_resEnArchivo, p_str_codigo);
        }

        public DataTable consultarPeticiones(DateTime p_dat_fechaInicial, DateTime p_dat_fechaFinal, System.Boolean p_bol_soloExitosas)
        {
            return seg_registroPeticion.f_dtt_peticionesXfechas(p_dat_fechaInicial, p_dat_fechaFinal, p_bol_soloExitosas);
        }

        public seg_registroPeticion f_obj_obtenerRegistroPeticion()
        {
            return m_obj_registro;
        }
    }
}
