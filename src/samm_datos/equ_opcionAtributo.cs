/*
 * Gives the options table the two tablaBase constructors and a query. This class declares no
 * fields of its own, so a search by code is written into the filter string passed to
 * f_dttequ_opcionAtributos.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The options of an attribute, found by their code.
    /// </summary>
    public class equ_opcionAtributo : tablaBase
    {
        public equ_opcionAtributo(int p_int_idUsuario) : base("equ_opcionAtributo", p_int_idUsuario) { }
        public equ_opcionAtributo(int p_int_id, int p_int_idUsuario) : base("equ_opcionAtributo", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttequ_opcionAtributos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("equ_opcionAtributo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
