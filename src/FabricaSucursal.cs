/*
 * Returns a Sucursal for a user and company as Isucursal.
 */
namespace renrevan
{
    public class Fabricasucursal
    {
        public static Isucursal obtenerSucursal(int id_usuarioActual, string eid)
        {
            return new Sucursal(id_usuarioActual, eid);
        }
    }
}
