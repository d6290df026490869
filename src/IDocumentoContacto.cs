/*
 * Declares creation, activation toggling, querying and editing of document contacts.
 */
using _capaDatos = capadatos.samm_datos;
using System.Data;

namespace renrevan
{
    public interface IDocumentoContacto
    {
        string f_str_crearContacto(string p_str_prefijo, string p_str_documentoNumero, string p_str_nombreContacto);
        /// <summary>
        /// Activation is set per document–contact pair, identified by both ids.
        /// </summary>
        string f_str_activardesactivar(int p_int_id_documento, int p_int_id_contacto, bool p_bol_active);
        DataTable f_dtt_consultar(string f_str_consulta);
        /// <summary>
        /// Editing needs the record id along with both linked ids.
        /// </summary>
        string f_dtt_editarDocumentoContacto(int id_documentoContacto, string p_str_documentoContacto, int p_int_idDocumento, int p_int_idContacto);
    }

}
