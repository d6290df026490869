/*
 * Creates the ISistema implementation, passing user id, eid and uid straight through in the order
 * the Sistema constructor expects.
 */
using capadatos.samm_datos;
using Newtonsoft.Json;
using renrevan.Modelos.Catalogo;

namespace renrevan.Mantenimiento
{
    public class FabricaSistema
    {
        public static ISistema f_obtenerSistema(int p_int_idUsuario, string p_str_eid, string p_str_uid)
        {
            return new Sistema(p_int_idUsuario, p_str_eid, p_str_uid);
        }
    }
}
