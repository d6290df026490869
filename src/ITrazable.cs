using System;
using samm_logica;

namespace renrevan
{
    /// <summary>
    /// Internal contract for updating the traceability of equipment.
    /// </summary>
    internal interface ITrazable
    {
        /// <summary>
        /// Método para validar la trazabilidad de un equipo 
        /// </summary>
        /// <param name="p_int_id_equipo">Id del equipo en la orden de trabajo</param>
        /// <param name="p_int_id_Traza">Id del equipo a actualizar la trazabilidad</param>
        /// <param name="p_dbl_horometro">Horómetro a actualizar</param>
        /// <param name="p_dat_fechaLectura">fecha de lectura</param>
        /// <param name="p_int_idUsuario">Usuario que modifica la trazabilidad</param>
        /// <param name="p_enu_tipoTraza">Tipo de trazabilidad</param>
        /// <param name="p_str_notas">Notas al cambio de trazabilidad</param>
        /// <param name="p_int_idDocumento">ID del documento que se va a procesar</param>
        /// <param name="p_int_idAlquiler">Alquiler asociado a la trazabilidad</param>
        /// <param name="p_int_idEstadoEquipo">Estado del equipo</param>
        /// <returns></returns>
        string f_str_actualizarTrazabilidad(int p_int_id_equipo, int p_int_id_Traza, double p_dbl_horometro, DateTime p_dat_fechaLectura, int p_int_idUsuario, enu_tipoTraza p_enu_tipoTraza, string p_str_notas, int p_int_idDocumento, int p_int_idAlquiler, int p_int_idEstadoEquipo);
    }
}
