namespace renrevan.AI
{
    /// <summary>
    /// Public entry point; the classifier class itself stays internal.
    /// </summary>
    public class FabricaIA
    {
        /// <summary>
        /// Obtiene la implementación actíva del clasificador de casos IA.
        /// </summary>
        /// <param name="p_int_idUsuarioActual">Identificador del usuario de la sesión.</param>
        /// <param name="p_str_eid">Identificador de la empresa de la sesión.</param>
        /// <param name="p_str_uid">Usuario de la sesión.</param>
        /// <param name="p_str_rutaLogs">Ruta física de archivos log.</param>
        /// <returns>Clasificador activo de casos IA.</returns>
        public static IClasificadorCasoAI f_obj_obtenerClasificadorCaso(int p_int_idUsuarioActual, string p_str_eid, string p_str_uid, string p_str_rutaLogs)
        {
            // Each call builds a new classifier and so reads the configuration again.
            return new ClasificadorCasoAI(p_int_idUsuarioActual, p_str_eid, p_str_uid, p_str_rutaLogs);
        }
    }
}
