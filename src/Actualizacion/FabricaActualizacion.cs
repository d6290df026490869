/*
 * Creates the two update services behind their interfaces. Both methods receive eid before uid but
 * pass uid first, matching the derived constructors, which hand the values to BaseActualizacion in
 * eid, uid order. Building ActualizacionBD reads the database version right away.
 */
namespace renrevan.Actualizacion
{
    public class FabricaActualizacion
    { 
        /// <summary>
        /// Obtiene instancia IActualizacion
        /// </summary>
        /// <returns></returns>
        public static IActualizacion f_obtenerActualizacion(int p_int_idUsuario, string p_str_eid, string p_str_uid)
        {
            return new Actualizacion(p_int_idUsuario, p_str_uid, p_str_eid);
        }

        /// <summary>
        /// Obtiene instancia IActualizacionBD
        /// </summary>
        /// <returns></returns>
        public static IActualizacionBD f_obtenerActualizacionBD(int p_int_idUsuario, string p_str_eid, string p_str_uid, string p_str_urlApiIDAE, string p_str_rutaFisicaScriptsBD)
        {
            return new ActualizacionBD(p_int_idUsuario, p_str_uid, p_str_eid, p_str_urlApiIDAE, p_str_rutaFisicaScriptsBD);
        }
    }
}
