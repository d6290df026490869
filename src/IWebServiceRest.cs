using capadatos.samm_datos;
using System;
using System.Collections.Generic;
using System.Net;

namespace renrevan
{
    /// <summary>
    /// Contract for a REST client. Results are returned through its properties, not through return
    /// values.
    /// </summary>
    public interface IWebServiceRest
    {
        /// <summary>
        /// Propiedad que contiene la respuesta del webservice en texto plano
        /// </summary>
        string m_str_bodyResponse { get; set; }

        /// <summary>
        /// Propiedad donde se almacena si el consumo es exitoso o no
        /// </summary>
        Boolean m_bol_consumoExitoso { get; set; }

        /// <summary>
        /// Propiedad para almacenar algún mensaje dado por la operación ejecutada.
        /// </summary>
        String m_str_mensaje { get; set; }

        /// <summary>
        /// Propiedad del contenido cuando es un archivo para descargar
        /// </summary>
        Byte[] m_bte_contenidoRespuesta { get; set; }

        /// <summary>
        /// Propiedad del status 
        /// </summary>
        WebExceptionStatus m_wes_status { get; set; }

        /// <summary>
        /// Propiedad del response 
        /// </summary>
        HttpWebResponse m_hwr_response { get; set; }

        /// <summary>
        /// Método para consumir un servicio tipo REST
        /// </summary>
        /// <param name="p_str_metodo">Método al que se va a consumir</param>
        /// <param name="p_str_urlConsumir">URL del servicio a consumir</param>
        /// <param name="p_str_bodyRequest">Cuerpo de la solicitud</param>
        /// <param name="p_dic_headers">headers de autenticación de la solicitud</param>
        void f_consumirServicio(String p_str_metodo, String p_str_urlConsumir, String p_str_bodyRequest, IDictionary<string, string> p_dic_headers = null);

        /// <summary>
        /// Método para consumir un servicio tipo REST
        /// </summary>
        /// <param name="p_str_metodo">Método al que se va a consumir</param>
        /// <param name="p_str_urlConsumir">URL del servicio a consumir</param>
        /// <param name="p_str_bodyRequest">Cuerpo de la solicitud</param>
        /// <param name="p_dic_headers">headers de autenticación de la solicitud</param>
        void f_consumirServicioTest(String p_str_metodo, String p_str_urlConsumir, String p_str_bodyRequest, IDictionary<string, string> p_dic_headers = null);
        /// <summary>
        /// Método para obtener el nombre del archivo de la respuesta
        /// </summary>
        /// <returns>Retorna el nombre del archivo</returns>
        String f_str_obtenerNombreArchivo();


        /// <summary>
        /// Método para obtener los headers de autenticación requeridos para el web service rest
        /// </summary>
        /// <param name="p_obj_sistemaIntegrar">objeto con los datos de la integración</param>
        /// <param name="token">posible token a utilizar como parámetro en el webservice</param>
        /// <returns>diccionario de headers a agregar</returns>
        IDictionary<string, string> f_dic_obtenerHeadersAutenticacion(syn_sistemaIntegrar p_obj_sistemaIntegrar, out string token);
    }
}
