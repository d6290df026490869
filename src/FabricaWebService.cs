/*
 * Returns a new WebServiceRest on each call, typed as IWebServiceRest.
 */
namespace renrevan
{
    public class FabricaWebService
    {
       public static IWebServiceRest f_obtenerWebServiceRest()
        {
            return new WebServiceRest();
        }
    }
}
