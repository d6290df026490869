namespace capadatos.samm_datos
{
    /// <summary>
    /// The catalogue: equipment, spare parts, activities, tempario, products and others (its
    /// type, enu_tipoCatalogo), with their inventory code, tax (gen_impuesto) and sale price.
    /// </summary>
    public class cat_catalogo : tablaBase
    {
        public string a_str_catalogo;
        public string a_str_catalogo_codigo;
        public int a_int_id_impuesto;
        public double a_dbl_precioVenta;

        public cat_catalogo(int p_int_idUsuario) : base("cat_catalogo", p_int_idUsuario) { }
        public cat_catalogo(int p_int_id, int p_int_idUsuario) : base("cat_catalogo", p_int_id, p_int_idUsuario) { }

        public static System.Data.DataTable f_dttcat_catalogos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("cat_catalogo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>Row p_int_id of a subtype table (cat_catalogo.equipo, cat_catalogo.tempario), which holds the row with the same id.</summary>
        protected cat_catalogo(string p_str_tabla, int p_int_id, int p_int_idUsuario) : base(p_str_tabla, p_int_id, p_int_idUsuario) { }

        /// <summary>The catalogue type (enu_tipoCatalogo) of the entry; 0 when it has none.</summary>
        public int a_int_id_tipoCatalogo()
        {
            object t_obj_tipo = Conexion.f_obj_escalar("select id_tipoCatalogo from cat_catalogo where id = @p0", null, a_int_id);
            return t_obj_tipo == null || t_obj_tipo == System.DBNull.Value ? 0 : System.Convert.ToInt32(t_obj_tipo);
        }

        /// <summary>
        /// The spare parts (enu_tipoCatalogo.Repuestos) suggested for work order idOT: its items with their planned quantities.
        /// </summary>
        public static System.Data.DataTable f_dtt_repuestosSugeridos(int idOT)
        {
            return Conexion.f_dtt_consultar("select i.id_catalogo, c.catalogo, c.catalogo_codigo, c.codigoInventario, sum(i.cantidadPlaneado) as cantidadSugerida from doc_itemDocumento i"
                + " inner join cat_catalogo c on c.id = i.id_catalogo where i.id_documento = @p0 and c.id_tipoCatalogo = 2 group by i.id_catalogo, c.catalogo, c.catalogo_codigo, c.codigoInventario order by c.catalogo", null, idOT);
        }
    }
}
