using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Third parties: clients, suppliers, carriers.
    /// </summary>
    public class ter_tercero : tablaBase
    {
        public string a_str_tercero;
        public string a_str_email;

        public ter_tercero(int p_int_idUsuario) : base("ter_tercero", p_int_idUsuario) { }
        public ter_tercero(int p_int_id, int p_int_idUsuario) : base("ter_tercero", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttter_terceros(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("ter_tercero", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
