namespace capadatos.samm_datos
{
    /// <summary>
    /// An equipment model: whether its equipment have a horometer.
    /// </summary>
    public class cat_catalogo_equipo : cat_catalogo
    {
        public bool a_bol_manejaHorometro;

        public cat_catalogo_equipo(int p_int_id, int p_int_idUsuario) : base("cat_catalogo.equipo", p_int_id, p_int_idUsuario) { }
    }
}
