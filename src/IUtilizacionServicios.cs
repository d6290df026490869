using capadatos.samm_datos;
using System;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Interfaz IUtilizacionServicios
    /// </summary>
    public interface IUtilizacionServicios
    {
        /// <summary>
        /// Método para registrar una petición realizada a los servicios
        /// </summary>
        /// <param name="p_int_usuario">Usuario que realiza la petición</param>
        /// <param name="p_str_urlServicio">URL del servicio consumido</param>
        /// <param name="p_str_modulo">Módulo del servicio</param>
        /// <param name="p_str_aplicacion">Aplicación</param>
        /// <returns>Identificador de la peición</returns>
        int f_int_registrarPeticion(int p_int_usuario, String p_str_urlServicio, String p_str_modulo, String p_str_aplicacion);

        /// <summary>
        /// Método para registrar una petición realizada a los servicios
        /// </summary>
        /// <param name="p_int_usuario">Usuario que realiza la petición</param>
        /// <param name="p_str_urlServicio">URL del servicio consumido</param>
        /// <param name="p_str_modulo">Módulo del servicio</param>
        /// <param name="p_str_aplicacion">Aplicación</param>
        /// <param name="p_str_peticion">Petición en caso de que sea un consumo rest</param>
        /// <returns>Identificador de la peición</returns>
        int f_int_registrarPeticion(int p_int_usuario, String p_str_urlServicio, String p_str_modulo, String p_str_aplicacion, String p_str_peticion);

        /// <summary>
        /// Método para actualizar la respuesta a una petición
        /// </summary>
        /// <param name="p_int_idPeticion">Identificador de la promedio que se está registrando</param>
        /// <param name="p_bol_esExitosa">Si es exitosa la petición o no</param>
        /// <param name="p_str_mensajeRespuesta">Mensaje de la respuesta</param>
        void s_marcarRespuestaPeticion(int p_int_idPeticion, bool p_bol_esExitosa, String p_str_mensajeRespuesta);

        /// <summary>
        /// Método para actualizar la respuesta a una petición
        /// </summary>
        /// <param name="p_int_idPeticion">Identificador de la promedio que se está registrando</param>
        /// <param name="p_bol_esExitosa">Si es exitosa la petición o no</param>
        /// <param name="p_str_mensajeRespuesta">Mensaje de la respuesta</param>
        /// <param name="p_bol_resEnArchivo">Si la respuesta está guardada en un archivo o no</param>
        void s_marcarRespuestaPeticion(int p_int_idPeticion, bool p_bol_esExitosa, String p_str_mensajeRespuesta, bool p_bol_resEnArchivo);

        /// <summary>
        /// Método para actualizar la respuesta a una petición
        /// </summary>
        /// <param name="p_int_idPeticion">Identificador de la promedio que se está registrando</param>
        /// <param name="p_bol_esExitosa">Si es exitosa la petición o no</param>
        /// <param name="p_str_mensajeRespuesta">Mensaje de la respuesta</param>
        /// <param name="p_bol_resEnArchivo">Si la respuesta está guardada en un archivo o no</param>
        /// <param name="p_str_codigo">Identificador del documento u objeto API asociado a la operación</param>
        void s_marcarRespuestaPeticion(int p_int_idPeticion, bool p_bol_esExitosa, String p_str_mensajeRespuesta, bool p_bol_resEnArchivo, string p_str_codigo);

        /// <summary>
        /// Método para actualizar la respuesta a una petición
        /// </summary>
        /// <param name="p_bol_esExitosa">Si es exitosa la petición o no</param>
        /// <param name="p_str_mensajeRespuesta">Mensaje de la respuesta</param>
        /// <param name="p_bol_resEnArchivo">Si la respuesta está guardada en un archivo o no</param>
        /// <param name="p_str_codigo">Identificador del documento u objeto API asociado a la operación</param>
        void s_marcarRespuestaPeticion(bool p_bol_esExitosa, String p_str_mensajeRespuesta, bool p_bol_resEnArchivo, string p_str_codigo);

        /// <summary>
        /// Método para obtener los registros de prticiones
        /// </summary>
        /// <param name="p_dat_fechaInicial">Fecha Inicial</param>
        /// <param name="p_dat_fechaFinal">Fecha Final</param>
        /// <param name="p_bol_soloExitosas">Si la petición es exitosa</param>
        /// <returns>Tabla con las solicitudes</returns>
        DataTable consultarPeticiones(DateTime p_dat_fechaInicial, DateTime p_dat_fechaFinal, System.Boolean p_bol_soloExitosas);

        /// <summary>
        /// Método para obtener el último registro de peticiones
        /// </summary>
        /// <returns></returns>
        seg_registroPeticion f_obj_obtenerRegistroPeticion();
    }
}
