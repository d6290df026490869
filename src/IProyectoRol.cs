/*
 * Creates, edits and queries project roles, with the query returned as a DataTable; activation
 * switches a role and contact pair by a boolean.
 */
using System.Data;

namespace renrevan
{
    public interface IProyectoRol
    {
        DataTable f_str_consultalraproyectoRol(string filtro, string campos);
        string f_str_crearproyectorol(string p_str_crear);
        string f_str_activardesactivar(int id_rol, int id_contacto, bool active);
        string f_str_editarProyectorol(int id_proyectoRol, string p_str_proRol);
    }
}
