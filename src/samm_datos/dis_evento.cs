namespace capadatos.samm_datos
{
    /// <summary>
    /// An event of the technician's day (arrival, start, exit) whose execution is closed once its check list is saved.
    /// </summary>
    public class dis_evento : tablaBase
    {
        public dis_evento(int p_int_idUsuario) : base("dis_evento", p_int_idUsuario) { }
        public dis_evento(int p_int_id, int p_int_idUsuario) : base("dis_evento", p_int_id, p_int_idUsuario) { }

        /// <summary>
        /// Marks the event as executed now by the technician; answers "" when done, or the message when the event is not found.
        /// </summary>
        public static string f_str_ejecucionFinal(int p_int_idEvento, int p_int_idTecnico, string p_str_eid)
        {
            int t_int_filas = Conexion.f_int_ejecutar("update dis_evento set ejecutado = 1, ejecucion_fh = getdate(), [id_usuario.ejecuta] = @p1 where id = @p0 and eid = @p2",
                null, p_int_idEvento, p_int_idTecnico, p_str_eid);
            return t_int_filas > 0 ? "" : "no existe el evento " + p_int_idEvento;
        }
    }
}
