using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Branches of a third party. A branch may hang from another (id_sucursal); codigorecursiva is
    /// its code in that tree (the client's nit, then one number per level). A new row starts active.
    /// </summary>
    public class ter_sucursal : tablaBase
    {
        public string a_str_sucursal;
        public string a_str_Email;
        public string a_str_sucursal_codigo;
        public string a_str_contacto;
        public string a_str_telefono;
        public string a_str_Fax;
        public string a_str_Direccion;
        public string a_str_codigorecursiva;
        public bool a_bol_paraVenta;
        public bool a_bol_paraSoporte;
        public bool a_bol_paraAlquiler;
        public bool a_bol_active = true;
        public int a_int_id_tercero;
        public int a_int_id_sucursal;
        public int a_int_id_zona;
        public int a_int_id_listaPrecio;
        public int a_int_id_estadoTercero;
        public int a_int_id_usuario_asesor;
        public int a_int_id_usuario_tecnico;

        public ter_sucursal(int p_int_idUsuario) : base("ter_sucursal", p_int_idUsuario) { }
        public ter_sucursal(int p_int_id, int p_int_idUsuario) : base("ter_sucursal", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttter_sucursales(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("ter_sucursal", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
