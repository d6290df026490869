/*
 * Maintains physical resources that have a cost, a time unit and an owned flag, links them to
 * equipment and assigns them to project documents.
 */
using System.Data;

namespace renrevan
{
    public interface IRecursoFisico
    {
        /// <summary>
        /// Creation takes an equipment serial and an inventory code, while editing takes equipment
        /// and catalog identifiers instead.
        /// </summary>
        string f_str_CrearRecursoFisico(string p_str_recursoFisico, string p_str_recursoFisico_codigo, double p_dbl_costo, string p_str_unidadTiempo, bool p_bol_esPropio, string p_str_serialequipo, string p_str_codigoinventario);
        DataTable f_dtt_ConsultarRecursoFisico(string filtro, string campos, string orden);
        string f_str_EditarRecursoFisico(int id_recursoFisico, string p_str_recursoFisico, string p_str_recursoFisico_codigo, double p_dbl_costo, string p_str_unidadTiempo, bool p_bol_esPropio, string p_str_idEquipo, string p_str_idCatalogo);
        /// <summary>
        /// Converts a text identifier into a numeric equipment id.
        /// </summary>
        int f_int_obtenerIDEquipo(string identificador);
        DataTable f_dtt_consultarasignado(string filtro, string campos, string orden);
        string f_str_AsignarProyecto(int id_recursofisico, int id_documento_proyecto);
        string f_str_EditarIntermedia(int p_int_id);
        string f_str_Desactivar(int p_int_id);
    }
}
