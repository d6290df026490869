using _capaDatos = capadatos.samm_datos;
using System;
using System.Data;
using renrevan.Modelos.Utilitario;
using samm_logica;

namespace renrevan
{
    /// <summary>
    /// Signatures for reports and other objects, and their retrieval.
    /// </summary>
    public interface IFirmas
    {
        /// <summary>
        /// Checks whether the document has contacts with an access code.
        /// </summary>
        bool f_bol_existeContactosConCodigoAcceso(int p_int_idDocumento);

        /// <summary>
        /// The signature is given as raw bytes.
        /// </summary>
        string f_str_crearFirma(int p_int_contacto, string p_str_codigoacceso, byte[] p_by_firma);

        /// <summary>
        /// Método que firma otros objetos
        /// </summary>
        /// <param name="p_int_idObjeto">id del objeto</param>
        /// <param name="p_str_tabla">nombre de la tabla</param>
        /// <param name="p_str_codigoAcceso">codigo de acceso</param>
        /// <param name="p_by_firma">firma de texto en byte</param>
        /// <returns>Mensaje de respuesta satisfactoria o no</returns>
        string f_str_firmarObjeto(int p_int_idObjeto, string p_str_tabla,string p_str_codigoAcceso,byte[] p_by_firma);
        /// <summary>
        /// Método que firma otros objetos
        /// </summary>
        /// <param name="p_int_idObjeto">id del objeto</param>
        /// <param name="p_str_tabla">nombre de la tabla</param>
        /// <param name="p_str_codigoAcceso">codigo de acceso</param>
        /// <param name="p_by_firma">firma de texto en byte</param>
        /// <param name="p_bol_ajustar">Booleano para ajustar la firma</param>
        /// <returns>Mensaje de respuesta satisfactoria o no</returns>
        string f_str_firmarObjeto(int p_int_idObjeto, string p_str_tabla,string p_str_codigoAcceso,byte[] p_by_firma, bool p_bol_ajustar, string p_str_codigo, string p_str_formato, DateTime p_dat_fechaFirma);

        /// <summary>
        /// The first query covers signatures and the second covers object signatures. Both take
        /// filter, order and fields.
        /// </summary>
        DataTable f_dtt_consultarFirmas(string p_str_filtro, string p_str_orden, string p_str_campos);

        DataTable f_dtt_consultarFirmasDeObjetos(string p_str_filtro, string p_str_orden, string p_str_campos);

        /// <summary>
        /// Stamps the signature using the given path.
        /// </summary>
        void f_img_FirmaStamp(_capaDatos.gen_firma obj_firma, string p_str_path);

        /// <summary>
        /// Firmar reporte técnico a partir de una firma base 64 en formato string
        /// </summary>
        /// <param name="p_int_idReporteTecnico"> id del reporte asociado a la firma</param>
        /// <param name="p_str_firmaBase64">firma en formato base 64</param>
        /// <param name="p_bol_ajustar">indicador si se ajusta la firma o no, en este caso se ajusta para subirla a la BD</param>
        /// <returns>mensaje de respuesta, si es satisfactoria o no</returns>
        string f_str_firmarReporteTecnico(int p_int_idReporteTecnico, string p_str_firmaBase64, bool p_bol_ajustar, string p_str_codigoFirma);

        /// <summary>
        /// Firmar reporte técnico con una firma recibida en bytes
        /// </summary>
        /// <param name="p_int_idReporteTecnico"> id del reporte asociado a la firma</param>
        /// <param name="p_byt_firma">firma en formato de bytes</param>
        /// <param name="p_bol_ajustar">indicador si se ajusta la firma o no, en este caso se ajusta para subirla a la BD</param>
        /// <returns>mensaje de respuesta, si es satisfactoria o no</returns>
        string f_str_firmarReporteTecnico(int p_int_idReporteTecnico, byte[] p_byt_firma, bool p_bol_ajustar, string p_str_codigoFirma);

        /// <summary>
        /// Firmar reporte técnico desde front
        /// </summary>
        /// <param name="p_str_request">Request con firma del formulario de reporte tecnico</param>
        /// <returns>mensaje de respuesta, si es satisfactoria o no</returns>
        string f_str_firmarReporteTecnico(string p_str_request);

        /// <summary>
        /// Método que obtiene la firma que guarda en la base de datos en formato base 64
        /// </summary>
        /// <param name="p_int_idFirma">Id de la firma</param>
        /// <returns>arreglo de bits en formato base 64</returns>
        ArchivoModel f_obj_obtenerFirmaXId(int p_int_idFirma);
    }
}
