using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// General parameters: one value per company, module, key and object.
    /// </summary>
    public class gen_config : tablaBase
    {
        public string a_str_modulo;
        public string a_str_config;
        public string a_str_valor;
        public string a_str_descripcion;
        public int a_int_idObjeto;

        public gen_config(int p_int_idUsuario) : base("gen_config", p_int_idUsuario) { }
        public gen_config(int p_int_id, int p_int_idUsuario) : base("gen_config", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttgen_configes(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("gen_config", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// Sets the value of a key of module general for the company, adding the key when it is
        /// missing. Returns "" or the error text.
        /// </summary>
        public static string f_str_actualizarValorConfig(string p_str_config, string p_str_valor, int p_int_idUsuario, string p_str_eid)
        {
            DataTable t_dtt = Conexion.f_dtt_consultar("select id from gen_config where modulo = 'general' and config = @p0 and eid = @p1", null, p_str_config, p_str_eid);
            gen_config t_obj = t_dtt.Rows.Count > 0 ? new gen_config((int)t_dtt.Rows[0]["id"], p_int_idUsuario) : new gen_config(p_int_idUsuario) { a_str_modulo = "general", a_str_config = p_str_config };
            t_obj.a_str_valor = p_str_valor;
            return t_obj.a_int_id > 0 ? t_obj.f_strActualizar() : t_obj.f_strInsertar("", p_str_eid);
        }

        /// <summary>Sets uid on the rows of the module that carry none. Returns the rows changed.</summary>
        public static int f_int_asignarUid(string p_str_modulo, string p_str_uid)
        {
            return Conexion.f_int_ejecutar("update gen_config set uid = @p0 where modulo = @p1 and (uid is null or uid = '')", null, p_str_uid, p_str_modulo);
        }
    }
}
