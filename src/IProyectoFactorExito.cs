/*
 * Creates, queries, edits and deactivates project success factors; edit takes the record id,
 * factor text, document and a factor code.
 */
using System.Data;

namespace renrevan
{
    public interface IProyectoFactorExito
    {
        string f_str_crearfactorexito(string p_str_factorexito, string p_str_documento);
        DataTable f_dtt_consultarfactorexito(string p_str_consulta, string p_str_campos);
        string f_str_editarFactorExito(int id_factorExito, string p_str_factorexito, string p_id_documento, string p_str_factorExitoCodigo);
        string f_str_Desactivar(int p_int_id);
    }
}
