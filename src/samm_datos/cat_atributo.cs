/*
 * Maps a cat_atributo row to public fields and lists such rows through the base class's query,
 * using the caller's filter, order, fields and eid.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Attributes that the documents of a subtype carry (id_subtipoDocumento), required or not.
    /// </summary>
    public class cat_atributo : tablaBase
    {
        public string a_str_atributo;
        public string a_str_atributo_codigo;
        public int a_int_id_subtipoDocumento;
        public bool a_bol_requerido;
        public bool a_bol_esObligatorio;
        /// <summary>
        /// Values 1 to 4, the members of enu_tipoAtributo, mark attributes answered by choosing
        /// options; any other value means a text answer.
        /// </summary>
        public int a_int_id_tipoAtributo;

        public cat_atributo(int p_int_idUsuario) : base("cat_atributo", p_int_idUsuario) { }
        public cat_atributo(int p_int_id, int p_int_idUsuario) : base("cat_atributo", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttcat_atributos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("cat_atributo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
