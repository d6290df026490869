/*
 * Binds table cat_pruebaCheckList_atributo to tablaBase and lists its rows with the caller's
 * filter, order, fields and eid. cat_pruebaCheckList joins these rows through id_pruebaCheckList
 * and id_atributo and reads their seccion and orden.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The attributes of the tests of a check list.
    /// </summary>
    public class cat_pruebaCheckList_atributo : tablaBase
    {
        public cat_pruebaCheckList_atributo(int p_int_idUsuario) : base("cat_pruebaCheckList_atributo", p_int_idUsuario) { }
        public cat_pruebaCheckList_atributo(int p_int_id, int p_int_idUsuario) : base("cat_pruebaCheckList_atributo", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttcat_pruebaCheckList_atributos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("cat_pruebaCheckList_atributo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
