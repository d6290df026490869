/*
 * Declares creation, editing, lookup, parent linking and stage inheritance for project documents.
 */
using System;
using System.Data;

namespace renrevan
{
    public interface IDocumentoProyecto
    {
        /// <summary>
        /// Estimated start and end dates are separate from fecha_fh and fechaSugerida_fh.
        /// </summary>
        string f_str_creardocumentoproyecto(string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh, string prioridadDocumento, string tercero_cliente, string ducumento_codigo, string p_str_nombre, DateTime p_dat_fechaInicioEstimada, DateTime p_dat_fechaFinEstimado, string p_str_descripcion, double presupuesto);
        /// <summary>
        /// Links a project, given as prefix and number, to a parent given the same way.
        /// </summary>
        string f_str_definirProyecto(string p_str_prefijo, int p_int_documentoNumero, string p_str_prefijoPadre, int p_int_documentoNumeroPadre);
        /// <summary>
        /// The project is located by prefix and document number rather than by id.
        /// </summary>
        DataTable f_dtt_obtenerProyecto(string p_str_prefijo, int p_int_documentoNumero);
        /// <summary>
        /// Takes the record id followed by the same fields as creation, in the same order.
        /// </summary>
        string f_str_editardocumentoproyecto(int p_int_id, string documento_padre, string prefijo, DateTime fecha_fh, DateTime fechaSugerida_fh, string prioridadDocumento, string tercero_cliente, string ducumento_codigo, string p_str_nombre, DateTime p_dat_fechaInicioEstimada, DateTime p_dat_fechaFinEstimado, string p_str_descripcion, double p_dbl_presupuesto);
        /// <summary>
        /// Filter and fields are passed as raw strings.
        /// </summary>
        DataTable f_dtt_ConsultarProyecto(string filtro, string p_str_campos);
        /// <summary>
        /// Stage ids arrive as a string array for the project identified by its int id.
        /// </summary>
        string f_str_heredar_etapas(int p_int_id_proyecto, string[] p_arr_id_etapas);
    }
}
