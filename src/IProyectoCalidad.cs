/*
 * Creates, queries, edits and deactivates project quality records; edit also takes the record id
 * and a code.
 */
using System.Data;

namespace renrevan
{
    public interface IProyectoCalidad
    {
        string f_str_CrearCalidad(string p_str_crearcalidad);
        DataTable f_dtt_consultarCalidad(string p_str_consulta, string p_str_campos);
        string f_str_editarCAlidad(int id_calidad, string p_str_crearcalidad, string p_str_calidadCodigo);
        string f_str_Desactivar(int p_int_id);
    }
}
