namespace capadatos.samm_datos
{
    /// <summary>
    /// Catalogue types (enu_tipoCatalogo) and whether their entries move stock.
    /// </summary>
    public class cat_tipoCatalogo : tablaBase
    {
        public bool a_bol_afectaInventario;

        public cat_tipoCatalogo(int p_int_idUsuario) : base("cat_tipoCatalogo", p_int_idUsuario) { }
        public cat_tipoCatalogo(int p_int_id, int p_int_idUsuario) : base("cat_tipoCatalogo", p_int_id, p_int_idUsuario) { }
    }
}
