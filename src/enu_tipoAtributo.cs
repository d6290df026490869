namespace samm_logica
{
    /// <summary>
    /// Types of a check-list attribute that are answered by selecting options; any other type is answered with text.
    /// </summary>
    public enum enu_tipoAtributo
    {
        Radio = 1,
        MultiSeleccion = 2,
        Select = 3,
        CheckBox = 4
    }
}
