namespace renrevan
{
    /// <summary>
    /// Hands out the file store. The store without user works on every company's rows; the one
    /// with user, company (eid) and uid keeps to that company's rows and writes them for it.
    /// </summary>
    public class FabricaArchivo
    {
        public static IArchivo f_obj_obtenerArchivo()
        {
            return new Archivo();
        }

        public static IArchivo f_obj_obtenerArchivo(int idUsuarioActual, string eid, string uid)
        {
            return new Archivo(idUsuarioActual, eid, uid);
        }
    }
}
