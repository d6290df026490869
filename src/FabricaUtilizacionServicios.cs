/*
 * Returns a new UtilizacionServicios behind IUtilizacionServicios on each call.
 */
namespace renrevan
{
    public class FabricaUtilizacionServicios
    {
        public static IUtilizacionServicios f_obtenerUtilizacionServicios()
        {
            return new UtilizacionServicios();
        }
    }
}
