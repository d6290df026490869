/*
 * Runs read-only version lookups. Two methods build SQL text against database views and run it
 * through the capadatos data layer. A third fetches the latest released version over REST from an
 * AppSettings URL. SQL failures come back as an ApplicationException prefixed with the method
 * name, carrying only the original message.
 */
using capadatos;
using samm_datos = capadatos.samm_datos;
using System.Configuration;
using System;
using System.Data;

namespace renrevan.Actualizacion
{
    public class Actualizacion : BaseActualizacion, IActualizacion
    {
        public Actualizacion(int idUsuarioActual, string uid, string eid) : base(idUsuarioActual,eid,uid)
        {
        }

        public DataTable f_dtt_obtenerDetalleVersionCliente(string p_str_licencia)
        {
            try
            {
                // Single quotes in the license are doubled before it is concatenated into the
                // serial literal, so ab'c becomes ab''c inside the quotes.
                return samm_datos.tablas.f_dtt_ejecutarcomando("SELECT * FROM [dbo].[v_idae_detalleVersionCliente] WHERE serial = '" + p_str_licencia?.Replace("'", "''") + "'");
            }
            catch (Exception e)
            {
                throw new ApplicationException("f_dtt_obtenerDetalleVersionCliente : " + e.Message);
            }
        }

        /// <summary>
        /// With both arguments null every row of the view is returned. Otherwise each null argument
        /// becomes the always-false condition 1 = 0, so only the supplied versions match. The
        /// returned version column drops its first character.
        /// </summary>
        public DataTable f_dtt_obtenerSolicitudesAcerca(string p_str_versionCliente = null, string p_str_versionLiberada = null)
        {
            try
            {
                if (p_str_versionCliente == null && p_str_versionLiberada == null)
                {
                    return samm_datos.tablas.f_dtt_ejecutarcomando("SELECT SUBSTRING(version, 2, len(version)-1) as version, cambio FROM [dbo].[v_idae_solicitudesAcerca]");
                }
                else
                {
                    string t_str_versionCliente = "1 = 0";
                    string t_str_versionRequiere = "1 = 0";

                    if (p_str_versionCliente != null)
                    {
                        // Only the first two characters are used, prefixed with v; for example
                        // "12.4" gives versionSamm = 'v12'. A string shorter than two characters
                        // makes Substring throw, which surfaces as the wrapped
                        // ApplicationException.
                        t_str_versionCliente = "versionSamm = 'v" + p_str_versionCliente.Substring(0, 2).Replace("'", "''") + "'";
                    }

                    if (p_str_versionLiberada != null)
                    {
                        t_str_versionRequiere = "versionSamm = 'v" + p_str_versionLiberada.Substring(0, 2).Replace("'", "''") + "'";
                    }

                    return samm_datos.tablas.f_dtt_ejecutarcomando("SELECT SUBSTRING(version, 2, len(version)-1) as version, cambio FROM [dbo].[v_idae_solicitudesAcerca] where " + t_str_versionRequiere + " or " + t_str_versionCliente);

                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("f_dtt_obtenerSolicitudesAcerca : " + e.Message);
            }
        }

        public string f_str_utlimaVersionLiberada()
        {
            WebServiceRest wesr_datos = new WebServiceRest();
            // On success the response body is returned as is; on failure the message joins the
            // status and the service message with a bar. There is no try block, so anything the
            // call itself throws propagates unwrapped.
            wesr_datos.f_consumirServicio("GET", ConfigurationManager.AppSettings["url_versionLiberada"], string.Empty);
            if (wesr_datos.m_bol_consumoExitoso)
            {
                return wesr_datos.m_str_bodyResponse;
            }
            else
            {
                throw new ApplicationException("f_str_utlimaVersionLiberada : " + wesr_datos.m_wes_status.ToString()  + "|" + wesr_datos.m_str_mensaje);
            }
        }
    }
}
