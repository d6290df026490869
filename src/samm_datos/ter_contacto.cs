using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Contacts of a third party.
    /// </summary>
    public class ter_contacto : tablaBase
    {
        public string a_str_contacto;
        public string a_str_email;
        public int a_int_id_tercero;
        public bool a_bol_accesoActivo;

        public ter_contacto(int p_int_idUsuario) : base("ter_contacto", p_int_idUsuario) { }
        public ter_contacto(int p_int_id, int p_int_idUsuario) : base("ter_contacto", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttter_contactos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("ter_contacto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
