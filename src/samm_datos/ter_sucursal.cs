using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Branches of a third party.
    /// </summary>
    public class ter_sucursal : tablaBase
    {
        public string a_str_sucursal;
        public string a_str_email;

        public ter_sucursal(int p_int_idUsuario) : base("ter_sucursal", p_int_idUsuario) { }
        public ter_sucursal(int p_int_id, int p_int_idUsuario) : base("ter_sucursal", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttter_sucursales(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("ter_sucursal", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
