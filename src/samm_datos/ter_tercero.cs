using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Third parties: clients, suppliers, carriers, manufacturers, prospects and the company itself;
    /// tercero_nit is the key the callers find them by.
    /// </summary>
    public class ter_tercero : tablaBase
    {
        public string a_str_tercero;
        public string a_str_email;
        public string a_str_tercero_codigo;
        public string a_str_tercero_nit;
        public string a_str_tercero_nombreCorto;
        public string a_str_direccion;
        public string a_str_contacto;
        public string a_str_telefono;
        public string a_str_fax;
        public string a_str_website;
        public string a_str_representante;
        public string a_str_notas;
        public string a_str_clasificacion;
        public bool a_bol_esCliente;
        public bool a_bol_esProveedor;
        public bool a_bol_esTransportador;
        public bool a_bol_esFabricante;
        public bool a_bol_esEmpresaPropia;
        public bool a_bol_esProspecto;
        public int a_int_id_zona;
        public int a_int_id_estadoTercero;
        public int a_int_id_naturalezaTercero;
        public int a_int_id_formaPago;
        public int a_int_tiempoEntrega;

        public ter_tercero(int p_int_idUsuario) : base("ter_tercero", p_int_idUsuario) { }
        public ter_tercero(int p_int_id, int p_int_idUsuario) : base("ter_tercero", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttter_terceros(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("ter_tercero", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>The user this row is written for (the one it stores as id_usuarioModifico).</summary>
        public int f_int_getIdUsuarioModifico() { return m_int_idUsuario; }
    }
}
