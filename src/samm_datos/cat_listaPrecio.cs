using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Price lists of the company; cat_catalogo_listaPrecio holds the price of each item in a list.
    /// </summary>
    public class cat_listaPrecio : tablaBase
    {
        public string a_str_listaPrecio;
        public string a_str_listaPrecio_codigo;

        public cat_listaPrecio(int p_int_idUsuario) : base("cat_listaPrecio", p_int_idUsuario) { }
        public cat_listaPrecio(int p_int_id, int p_int_idUsuario) : base("cat_listaPrecio", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttcat_listaPrecios(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("cat_listaPrecio", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// The purchases the assistant suggests: for each item found in the company's active price
        /// lists, the list (or lists, on a tie) that offers it at the lowest price. Columns
        /// id_catalogo, id_listaPrecio, listaPrecio, listaPrecio_codigo, precio; ordered by item.
        /// </summary>
        public static DataTable f_dtt_obtenerComprasSugeridasAsistenteCompras(int idUsuarioActual, string eid)
        {
            const string c_str_vigentes = " from cat_catalogo_listaPrecio {0} inner join cat_listaPrecio {1} on {1}.id = {0}.id_listaPrecio where {0}.active = 1 and {1}.active = 1 and {1}.eid = @p0";
            return Conexion.f_dtt_consultar("select cl.id_catalogo, cl.id_listaPrecio, l.listaPrecio, l.listaPrecio_codigo, cl.precio" + string.Format(c_str_vigentes, "cl", "l")
                + " and cl.precio = (select min(c2.precio)" + string.Format(c_str_vigentes, "c2", "l2") + " and c2.id_catalogo = cl.id_catalogo) order by cl.id_catalogo, cl.id_listaPrecio", null, eid);
        }
    }
}
