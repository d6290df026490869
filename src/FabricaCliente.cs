/*
 * Hands out Cliente behind Iclientes for a user and company, with an overload that also stores a
 * uid.
 */
namespace renrevan
{
    public class Fabricacliente
    {
        public static Iclientes obtenerCliente(int id_usuarioActual, string eid)
        {
            return new Cliente(id_usuarioActual, eid);
        }
        public static Iclientes obtenerCliente(int id_usuarioActual, string eid, string uid)
        {
            return new Cliente(id_usuarioActual, eid, uid);
        }

    }
}
