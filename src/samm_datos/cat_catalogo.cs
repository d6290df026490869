namespace capadatos.samm_datos
{
    /// <summary>
    /// The catalogue: every item (equipment model, tempario, ...) is a row here, and its subtype
    /// table (cat_catalogo.equipo, cat_catalogo.tempario) holds the row with the same id.
    /// </summary>
    public class cat_catalogo : tablaBase
    {
        /// <summary>Row p_int_id of a subtype table.</summary>
        protected cat_catalogo(string p_str_tabla, int p_int_id, int p_int_idUsuario) : base(p_str_tabla, p_int_id, p_int_idUsuario) { }
    }
}
