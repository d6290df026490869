/*
 * Converts between numeric ids and text identifiers, either one at a time or as ArrayLists.
 */
using System.Collections;

namespace renrevan
{
    public interface InterpreteId
    {
        ArrayList f_lis_obtenerID(ArrayList p_lis_identificador);
        ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id);
        int f_int_obtenerID(string identificador);
        string f_str_obtenerIdentificador(int ID);
    }
}
