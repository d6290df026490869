/*
 * Returns a new DiarioTecnico as IDiarioTecnico, moving the user id from the first constructor
 * argument to the last.
 */
namespace renrevan
{
    public class FabricaDiarioTecnico
    {
        public static IDiarioTecnico f_obj_obtenerDiario(int p_int_usuario,string p_str_eid,string p_str_uid) {
            return new DiarioTecnico(p_str_eid, p_str_uid, p_int_usuario);
        }
    }
}
