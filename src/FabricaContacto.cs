/*
 * Returns a Contacto for a user and company as IContacto.
 */
namespace renrevan
{
    public class FabricaContacto
    {
        public static IContacto f_obj_obtenerContacto(int id_usuarioActual, string eid)
        {
            return new Contacto(id_usuarioActual, eid);
        }
    }
}
