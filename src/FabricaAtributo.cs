namespace renrevan
{
    /// <summary>
    /// Hands out the attributes of documents, bound to the given user, company and uid.
    /// </summary>
    class FabricaAtributo
    {
        public static IAtributo f_obj_obtenerAtributo(int idUsuarioActual, string eid, string uid)
        {
            return new Atributo(idUsuarioActual, eid, uid);
        }
    }
}
