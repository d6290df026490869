using System;
using System.Drawing.Imaging;
using System.Web;
using System.Data.SqlClient;
using capadatos.samm_datos;
using System.Configuration;

using System.Xml.Serialization;
using System.Xml.XPath;


namespace renrevan
{
    /// <summary>
    /// Descripción breve de Miscelanea.
    /// </summary>
    public class MiscelaneaBD:Miscelanea
    {

        /// <summary>
        /// Filtra caracteres que describen limites para query's
        /// </summary>
        /// <param name="inputSQL">Texto a filtrar</param>
        /// <param name="p_bol_permitirPorcentaje">Permite el operador porcentaje</param>
        /// <returns></returns>
        public static string f_str_AsegurarSQL(string inputSQL, Boolean p_bol_permitirPorcentaje)
        {
            // Defaults to a select query, so underscores are escaped as well.
            return f_str_AsegurarSQL(inputSQL, p_bol_permitirPorcentaje, enu_tipoConsulta.selected);
        }

        /// <summary>
        /// Filtra caracteres que describen limites para query's
        /// </summary>
        /// <param name="inputSQL">Texto a filtrar</param>
        /// <param name="p_bol_permitirPorcentaje">Permite el operador porcentaje</param>
        /// <param name="p_enu_consulta">tipo de consulta</param>
        /// <returns></returns>
        public static string f_str_AsegurarSQL(string inputSQL, Boolean p_bol_permitirPorcentaje, enu_tipoConsulta p_enu_consulta)
        {
            string secureString = inputSQL;
            // Quotes are doubled so the text stays inside a single-quoted SQL literal. A null
            // inputSQL throws here.
            secureString = (inputSQL.Replace("'", "''"));
            // Brackets are escaped before "_" and "%" so that the brackets added for those are not
            // escaped again. Example: "a_b'%" with percent not allowed becomes "a[_]b''[%]".
            secureString = (secureString.Replace("[", "[[]"));

            // Only select queries escape "_". Other query types leave underscores unchanged.
            if(p_enu_consulta == enu_tipoConsulta.selected)
            {
                secureString = (secureString.Replace("_", "[_]"));
            }

            if(!p_bol_permitirPorcentaje)
            {
                secureString = (secureString.Replace("%", "[%]"));
            }

            return secureString;
        }

        
        /// <summary>
        /// Obtiene el nombre de la Base de datos en la que travaja la aplicacion
        /// </summary>
        /// <returns>Nombre de la base de datos</returns>
        public static string f_str_obtenerNombreBD()
        {
            // Throws NullReferenceException when no "samm2008" connection string is configured.
            return new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["samm2008"].ConnectionString).InitialCatalog;
        }
        
        ///<summary>
        ///registra un error generado en la apliacion
        ///</summary>
        ///<param name="p_str_error">error a registrar</param>
        ///<param name="p_str_codigo">codigo de error</param>
        ///<param name="p_str_seguimiento">seguimiento del error</param>
        ///<param name="p_str_version">version de la apliacion</param>
        ///<param name="p_str_cliente">cliente</param>
        ///<param name="p_int_usuario">usuario que presento el error</param>
        ///<return>error generado en la consulta</return>
        public static string f_str_registrarError(string p_str_error, string p_str_codigo, string p_str_seguimiento, string p_str_version, string p_str_cliente, int p_int_usuario)
        {
            string str_errorManejador = "";

            
            errores errores = new errores();
            // The result of f_str_insertarError is passed back unchanged.
            str_errorManejador = errores.f_str_insertarError(p_str_error, p_str_codigo, p_str_seguimiento, p_str_version, p_str_cliente, p_int_usuario);

            return str_errorManejador;
        }
    }
}
