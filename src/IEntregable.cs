/*
 * Declares create, query, edit and deactivation of project deliverables.
 */
using System;
using System.Data;

namespace renrevan
{
    public interface IEntregable
    {
        /// <summary>
        /// Planned, projected and real dates come separately. Percentage and value each have a
        /// planned and a real figure.
        /// </summary>
        string f_str_CrearProyectoEntregable(string p_str_entregable, string p_str_entregable_codigo, string p_str_Nombre, string p_str_Producto, DateTime p_dat_fechaPlaneada, DateTime p_dat_fechaProyectada, DateTime p_dat_fechaReal, bool p_bol_esExterno, double p_dbl_porcentajePlaneado, double p_dbl_valorPlaneado, double p_dbl_porcentajeReal, double p_dbl_valorReal);
        DataTable f_dtt_ConsultarEntregable(string filtro, string campos, string orden);
        /// <summary>
        /// Takes the id followed by the same fields as creation.
        /// </summary>
        string f_str_EditarEntregable(int p_int_id, string p_str_entregable, string p_str_entregable_codigo, string p_str_Nombre, string p_str_Producto, DateTime p_dat_fechaPlaneada, DateTime p_dat_fechaProyectada, DateTime p_dat_fechaReal, bool p_bol_esExterno, double p_dbl_porcentajePlaneado, double p_dbl_valorPlaneado, double p_dbl_porcentajeReal, double p_dbl_valorReal);
        string f_str_Desactivar(int p_int_id);

    }
}
