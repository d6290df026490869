using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Contacts of a third party. codigoAcceso holds the hash of the contact's access code.
    /// </summary>
    public class ter_contacto : tablaBase
    {
        public string a_str_contacto;
        public string a_str_contacto_codigo;
        public string a_str_telefono;
        public string a_str_fax;
        public string a_str_email;
        public string a_str_direccion;
        public string a_str_telefonoMovil;
        public int a_int_id_tercero;
        public int a_int_id_usuario;
        public string a_str_cargo;
        public string a_str_codigoAcceso;
        public int a_int_id_cargoContacto;
        public bool a_bol_accesoActivo;
        public bool a_bol_active;

        public ter_contacto(int p_int_idUsuario) : base("ter_contacto", p_int_idUsuario) { }
        public ter_contacto(int p_int_id, int p_int_idUsuario) : base("ter_contacto", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttter_contactos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("ter_contacto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// id and codigoAcceso of the company's contacts that hold an access code and meet the
        /// filter, whose values are @p0, @p1, ... in p_objV_valores; oldest first.
        /// </summary>
        public static DataTable f_dttter_contactosConCodigoAcceso(string p_str_filtro, string p_str_eid, params object[] p_objV_valores)
        {
            return f_dtt_consultar("ter_contacto", "codigoAcceso <> '' and (" + p_str_filtro + ")", "id", "id, codigoAcceso", p_str_eid, p_objV_valores);
        }
    }
}
