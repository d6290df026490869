namespace capadatos.samm_datos
{
    /// <summary>
    /// Natures of third parties (such as natural or legal person), found by name.
    /// </summary>
    public class ter_naturalezaTercero : tablaBase
    {
        public string a_str_naturalezaTercero;

        public ter_naturalezaTercero(int p_int_idUsuario) : base("ter_naturalezaTercero", p_int_idUsuario) { }
        public ter_naturalezaTercero(int p_int_id, int p_int_idUsuario) : base("ter_naturalezaTercero", p_int_id, p_int_idUsuario) { }
    }
}
