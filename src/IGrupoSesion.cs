/*
 * Declares create, query and edit of session groups.
 */
using System.Data;

namespace renrevan
{
    public interface IGrupoSesion
    {
        string f_str_crear_gruposesion(string p_str_grupo_sesion, string p_str_gruposesion_codigo);
        /// <summary>
        /// Returns a DataTable.
        /// </summary>
        DataTable f_str_consultar_gruposesion(string filtro, string campos);
        string f_str_editar_gruposesion(int id, string p_str_grupo_sesion, string p_str_gruposesion_codigo);
    }
}
