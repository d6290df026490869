/*
 * Returns a Moneda as IMoneda for a user and company, with an overload that also passes the uid.
 */
namespace renrevan
{
    public class FabricaMoneda
    {
        public static IMoneda obtenerMoneda(int id_usuarioActual, string eid)
        {
            return new Moneda(id_usuarioActual, eid);
        }
        public static IMoneda obtenerMoneda(int id_usuarioActual, string eid, string uid)
        {
            return new Moneda(id_usuarioActual, eid, uid);
        }
    }
}
