/*
 * Validates a user's session, counts records, purges sessions and returns the current session of a
 * user.
 */
namespace renrevan
{
    public interface ISesionUsuario
    {
        bool validarSesionUsuario(int idSesion, int idUsuario);
        int f_int_obtenerCantidadRegistros();
        void s_depurarSesiones();
        string f_str_obtenerSesionActual(int p_int_idUsuario);
    }
}
