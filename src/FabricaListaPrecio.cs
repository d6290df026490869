/*
 * Returns a ListaPrecio for a user, company and uid as IListaPrecio.
 */
namespace renrevan
{
    public class FabricaListaPrecio
    {
        public static IListaPrecio obtenerLista(int id_usuarioActual, string eid, string uid)
        {
            return new ListaPrecio(id_usuarioActual, eid, uid);
        }
    }
}
