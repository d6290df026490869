/*
 * Declares milestone maintenance for project documents.
 */
using System;
using System.Data;

namespace renrevan
{
    public interface IHito
    {
        string f_str_CrearHito(string p_str_hito, string p_str_hito_codigo, string p_str_documento_proyecto, DateTime p_dat_fecha_planeada, DateTime p_dat_fecha_proyectada, DateTime p_dat_fecha_real, string p_str_Descripcion);
        DataTable f_dtt_ConsultarHito(string filtro, string campos, string orden);
        string f_str_EditarHito(int id_hito, string p_str_hito, string p_str_hito_codigo, string p_str_documento_proyecto, DateTime p_dat_fecha_planeada, DateTime p_dat_fecha_proyectada, DateTime p_dat_fecha_real, string p_str_Descripcion);
        /// <summary>
        /// Milestones are addressed by name and project strings here, not by id.
        /// </summary>
        string f_str_BorrarHito(string p_str_hito, string p_str_documento_proyecto);
        /// <summary>
        /// Takes both the id and the name-and-project pair, plus a completion flag.
        /// </summary>
        string f_str_MarcarHitoCompletado(int p_int_id, string p_str_hito, string p_str_documento_proyecto, DateTime p_dat_fecha_real, string p_str_descripcion, bool p_bol_completado);
        DataTable f_dtt_ListChek(string p_str_documento_proyecto);
        /// <summary>
        /// Completion is passed as an int rather than a bool, together with the real date.
        /// </summary>
        string completar_hito(int p_int_id_hito, int p_int_completado, DateTime p_dat_fecha_real);
        string f_str_Desactivar(int p_int_id);
    }
}
