/*
 * Builds a new SesionUsuario for the given eid on each call.
 */
namespace renrevan
{
    public class FabricaSesionUsuario
    {
        public static ISesionUsuario obtenerSesion(string eid)
        {
            return new SesionUsuario(eid);
        }
    }
}
