using _capaDatos = capadatos.samm_datos;
using System;
using System.Data;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Contract for equipment: records, hour meter, attributes, events and mobile queries.
    /// </summary>
    public interface IEquipo
    {
        #region Equipo

        
        /// <summary>
        /// Takes scalar fields plus the current user and company code. Related records (system,
        /// branch, zone, version, third parties, parent equipment, state) are passed as strings.
        /// </summary>
        string f_str_CrearEquipo(int p_int_id, bool p_bol_active,string p_str_equipo, string p_str_equipo_codigo, string p_str_equipo_serial, string p_str_nombreContacto, string p_str_telefonoContacto, string p_str_ubicacion, string p_str_observaciones, DateTime p_dat_fechaPuestaMarcha_fh, DateTime p_dat_vencimientoGarantiaFabrica_ff, DateTime p_dat_vencimientoGarantiaDistribuidor_ff, double p_dbl_horasGarantia, DateTime p_dat_ultimaLectura_fh, double p_dbl_horometroActual, double p_dbl_promedioHoras, double p_dbl_costo, DateTime p_dat_fechaImportacion_ff, string p_str_garantiaCancelada, string p_str_catalogo_equipo, string p_str_id_sistema, string p_str_id_sucursal, string p_str_id_zona, string p_str_id_versionEquipo, string p_str_id_tercero_comprador, string p_str_id_tercero, string p_str_id_tercero_servicio, string p_str_id_equipo, string p_str_id_estadoEquipo, int usuarioactual, string codigoempresa);
        /// <summary>
        /// Add and update share a JSON input and return the resulting entity through an out
        /// parameter.
        /// </summary>
        string f_str_agregarEquipo(JObject p_job_equipo, out _capaDatos.equ_equipo p_obj_equipo);
        string f_str_actualizarEquipo(JObject p_job_equipo, out _capaDatos.equ_equipo p_obj_equipo);
        /// <summary>
        /// The parameter order here is filter, order, fields, code, which differs from the f_dtt
        /// consulting methods.
        /// </summary>
        DataTable f_dta_ConsultarEquipo(string filtro, string orden, string campos, string codigo);
        /// <summary>
        /// Validates a hour-meter reading against the equipment and the reading date before it is
        /// accepted.
        /// </summary>
        string f_str_ValidarHorometro(double p_dbl_horometro, int p_int_idEquipo, DateTime p_dat_fechaLectura);
        DataTable f_dtt_ConsultarInfoBasicaEquipo(int p_int_idEquipo);
        /// <summary>
        /// Returns a DataTable even though the call inactivates the equipment.
        /// </summary>
        DataTable f_dtt_InactivarEquipo(int p_int_idEquipo);

        /// <summary>
        /// Método que devuelve la lista de servicios cliente a los cuales pertenece el equipo
        /// </summary>
        /// <param name="p_int_idEquipo">Id del equipo del cual se le desea la consultar los servicios cliente</param>
        /// <returns>tabla de consulta de servicios de cliente</returns>
        DataTable f_dtt_serviciosEquipo(int p_int_idEquipo);

        DataTable f_dtt_planesMttoEquipo(int p_int_idEquipo);
        DataTable f_dtt_datosComponentesEquipo(int p_int_idEquipo);
        /// <summary>
        /// Overloaded by id and by serial. Callers using the serial must pass a string so the right
        /// overload is chosen.
        /// </summary>
        JObject f_job_obtenerEquipo(int p_int_idEquipo);
        JObject f_job_obtenerEquipo(string p_str_serial);
        JObject f_job_atributosEquipo(string p_str_serial);

        /// <summary>
        /// Devuelve un JSON con toda la información del equipo y orden de trabajo con planeación de actividades del componente maestro.
        /// </summary>
        /// <param name="p_int_id_equipo">id del equipo.</param>
        /// <returns></returns>
        JObject f_job_datosEquipo(int p_int_id_equipo);

        /// <summary>
        /// Receives the event as JSON.
        /// </summary>
        string f_str_registrarEvento(JObject t_job_evento);

        #endregion

        #region Equipo Atributos

        (respuesta resultado, string mensaje) f_str_crearEquipoAtributo(JObject p_job_equipoAtributo, out _capaDatos.equ_equipoAtributo p_obj_equipoAtributo);
        (respuesta resultado, string mensaje) f_str_actualizarEquipoAtributo(JObject p_job_equipoAtributo, out _capaDatos.equ_equipoAtributo p_obj_equipoAtributo, int p_int_equipoAtributo);
        (respuesta resultado, string mensaje) f_guardarCaracteristicas(JObject p_job_equipoAtributo, out _capaDatos.equ_equipoAtributo p_obj_equipoAtributo);
        #endregion


        #region GestionMobile
        /// <summary>
        /// Consulta un resultado del equipo en JSON
        /// </summary>
        /// <param name="p_str_serial">Filtro necesario</param>
        /// <returns>Json bajo visualizar equipo API</returns>
        JObject f_job_obtenerEquipo_CamposMostrarApi(string p_str_serial);
        /// <summary>
        /// Retorna un json con las variables de inspeccion de un equipo.
        /// </summary>
        /// <param name="p_int_idEquipo">Id del equipo.</param>
        /// <returns>json con las variables del equipo establecidas en las cracteristicas.</returns>
        JArray f_jar_variablesEquipo(int p_int_idEquipo);

        /// <summary>
        /// Devuelve un boleano si el equipo maneja o no horometro
        /// </summary>
        /// <param name="p_str_serial">Identificador serial del equipo</param>
        /// <returns>indica si el equipo solicitado registra o no horometro</returns>
        bool f_bol_manejaHorometro(string p_str_serial);
        #endregion
    }
}
