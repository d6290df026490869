/*
 * Associates branches with project documents. A link can be created from a branch name and
 * document string or from ids. It can be activated or deactivated by its document and branch pair
 * or by its record id. Queries return a DataTable.
 */
using System.Data;

namespace renrevan
{
    public interface IProyectoSucursal
    {
        string f_str_crearProyectoSucursal(string p_str_nombreSucursal, string p_str_documento);
        string f_str_activar_desactivar(int p_int_id_documentoproyecto, int p_int_id_sucursal, bool p_bol_activo);

        DataTable f_dtt_consultar(string p_str_consulta);

        string f_str_editarProyectoSucursal(int int_idproyectoSucursal, string p_str_proyectoSucursal, int int_idsucursal, int idDocumento, bool p_bol_activo);

        string f_str_crearPoyectoSucursalIds(string p_str_proyectoSucursal, int int_idsucursal, int idDocumento);
        string f_str_activar_desactivarXid(int p_int_id, bool p_bol_activo);
    }
}
