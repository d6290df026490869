using _capaDatos = capadatos.samm_datos;
using System;
using System.Data;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Equipment failures recorded from reports or JSON.
    /// </summary>
    public interface IFalla
    {
        /// <summary>
        /// Equipment and report are identified by string. The hour-meter reading is stored with the
        /// failure.
        /// </summary>
        string f_str_registrarFalla(string equipo, DataTable fallas, DateTime fecha, string reporteTecnico, double horometro);
        /// <summary>
        /// Attaches the failures in the table to the given scheduling record.
        /// </summary>
        string f_str_guardarFallasReporteTecnico(DataTable p_dtt_fallas, _capaDatos.ort_programacion p_obj_programacion);
        /// <summary>
        /// Metodo que se usa para registrar fallas en el JSON
        /// </summary>
        /// <param name="p_job_falla">Json de la falla a crear</param>
        /// <param name="p_obj_falla">Falla creada</param>
        /// <returns>Mensaje de respuesta: si fue satisfactorio o no</returns>
        string f_str_crearFalla(JObject p_job_falla, out _capaDatos.equ_falla p_obj_falla);
    }
}
