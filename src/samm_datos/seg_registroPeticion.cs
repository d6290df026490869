/*
 * Maps rows of table seg_registroPeticion to its public a_ fields, which tablaBase loads and saves
 * by column name, and adds a query that selects the requests between two dates through
 * tablaBase.f_dtt_consultar.
 */
using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Log of the requests made to the services and of their answers.
    /// </summary>
    public class seg_registroPeticion : tablaBase
    {
        public int a_int_id_usuario;
        public string a_str_urlServicio;
        public string a_str_modulo;
        public string a_str_aplicacion;
        public string a_str_peticion;
        /// <summary>
        /// A date left at DateTime.MinValue is saved as NULL, and a NULL column leaves it at
        /// MinValue on load.
        /// </summary>
        public DateTime a_dat_fechaPeticion_fh;
        public bool a_bol_esExitosa;
        public string a_str_mensajeRespuesta;
        public bool a_bol_resEnArchivo;
        public string a_str_codigo;
        public DateTime a_dat_fechaRespuesta_fh;

        public seg_registroPeticion(int p_int_idUsuario) : base("seg_registroPeticion", p_int_idUsuario) { }
        public seg_registroPeticion(int p_int_id, int p_int_idUsuario) : base("seg_registroPeticion", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttseg_registroPeticiones(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("seg_registroPeticion", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>The requests made between two dates (both days whole), only the successful ones when asked.</summary>
        public static DataTable f_dtt_peticionesXfechas(DateTime p_dat_fechaInicial, DateTime p_dat_fechaFinal, bool p_bol_soloExitosas)
        {
            // Both dates lose their time and the end moves one day on, so the range is half-open:
            // an end at 17:30 becomes the next midnight, which takes in the whole final day. The
            // dates go in as @p0 and @p1, and with an empty eid no company condition is added.
            return f_dtt_consultar("seg_registroPeticion", "fechaPeticion_fh >= @p0 and fechaPeticion_fh < @p1" + (p_bol_soloExitosas ? " and esExitosa = 1" : ""),
                "fechaPeticion_fh", "", "", p_dat_fechaInicial.Date, p_dat_fechaFinal.Date.AddDays(1));
        }
    }
}
