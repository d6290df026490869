/*
 * Builds the purchase assistant behind IAsistenteCompras, passing uid before eid to match the
 * AsistenteCompras constructor order.
 */
namespace renrevan.Comercial{
    public class FabricaAsistenteCompras
    {
        public static IAsistenteCompras obtenerAsistenteCompras(int idUsuarioActual,string eid, string uid)
        {
            return new AsistenteCompras(idUsuarioActual,uid,eid);
        }
    }
}
