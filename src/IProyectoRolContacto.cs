/*
 * Links project roles to contacts. Create and edit take a role id and a contact id. A link can be
 * set active or inactive either by its role and contact pair or by its own id.
 */
using System.Data;

namespace renrevan
{
    public interface IProyectoRolContacto
    {
        string f_str_crearolcontacto(int p_int_idRol, int p_str_idContacto);

        string f_str_activardesactivar(int id_rol, int id_contacto, bool active);

        DataTable f_dtt_consultar(string p_str_consulta, string campos);

        string f_str_editarRolContacto(int id_rolContacto, int p_int_idrol, int p_int_idcontacto);

        string f_str_activardesactivarXid(int id, bool p_bol_active);

        string f_str_DesasignarRolcontacto(int p_int_id_rol, int p_int_id_contacto, bool active);
    }
}
