using System;
using System.Collections;

namespace renrevan
{
    /// <summary>
    /// The InterpreteId members that Actividad does not support: it translates only an identifier into its id (f_int_obtenerID, in Actividad.cs).
    /// </summary>
    internal partial class Actividad
    {
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador) { throw new NotSupportedException(); }
        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id) { throw new NotSupportedException(); }
        public string f_str_obtenerIdentificador(int ID) { throw new NotSupportedException(); }
    }
}
