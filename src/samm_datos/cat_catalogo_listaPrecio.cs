namespace capadatos.samm_datos
{
    /// <summary>
    /// The price of a catalogue item in a price list.
    /// </summary>
    public class cat_catalogo_listaPrecio : tablaBase
    {
        public int a_int_id_catalogo;
        public int a_int_id_listaPrecio;
        public double a_dbl_precio;

        public cat_catalogo_listaPrecio(int p_int_idUsuario) : base("cat_catalogo_listaPrecio", p_int_idUsuario) { }
        public cat_catalogo_listaPrecio(int p_int_id, int p_int_idUsuario) : base("cat_catalogo_listaPrecio", p_int_id, p_int_idUsuario) { }
    }
}
