/*
 * Declares create, query, edit and activation toggling of deliverables attached to projects.
 */
using System.Data;

namespace renrevan
{
    public interface IDocumentoProyectoEntregable
    {
        string f_str_CrearEntregable(string p_str_documento_proyecto_entregable, int p_int_idproyecto, int p_int_identregable);
        DataTable f_dtt_ConsultarEntregable(string filtro, string campos, string orden);
        /// <summary>
        /// The link's id is followed by the project id and then the deliverable id.
        /// </summary>
        string f_str_editarEntregable(int id_entregable, int p_int_Iddocumento_proyecto, int p_int_Identregable);
        string f_str_activar_desactivar_proyectoentregable(int id, bool active);
    }
}
