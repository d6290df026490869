/*
 * Returns a fresh Licencia behind ILicencia on each call.
 */
namespace renrevan
{
    public class FabricaLicencia
    {
        public static ILicencia f_obj_obtenerLicencia()
        {
            return new Licencia();
        }
    }
}
